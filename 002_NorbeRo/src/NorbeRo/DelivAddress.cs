/*
 * Holds a street and postcode and converts them to and from a text block of two tags, STREET then
 * POSTCODE, each written in the single-line format. Reading clears both fields first and then
 * looks each tag up by name, so a tag missing from the input leaves that field empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorbeRo
{
   public class DelivAddress
   {
      public string m_street = "";
      public string m_postCode = "";

      const string STREET_TAG = "STREET";
      const string POSTCODE_TAG = "POSTCODE";

      public DelivAddress()
      {
         InitClearDelivAddress();
      }

      private void InitClearDelivAddress()
      {
         m_street = "";
         m_postCode = "";
      }


      public string Write_XML_TAGS_toString()
      {
         StringBuilder sb = new StringBuilder();

         sb.Append( TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( STREET_TAG, m_street, XML_TAG_FORMAT.SINGLE_LINE_withNewLineTerminator ) );
         sb.Append( TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( POSTCODE_TAG, m_postCode, XML_TAG_FORMAT.SINGLE_LINE_withNewLineTerminator ) );

         return sb.ToString();
      }


      public void ReadDelivAddress_fromXMLstr(string allTagsStr)
      {
         // Clearing first means a reused object never keeps a value from an earlier read when the
         // new text lacks that tag.
         InitClearDelivAddress();

         List<SingleTAG> tagList;
         TAGreader.ReadAllTopLevelTAGS_fromString( allTagsStr, out tagList );

         string theStr;
         if (TAGparser.GetMatchingTAGdata_asString( tagList, STREET_TAG, out theStr ))
            m_street = theStr;

         if (TAGparser.GetMatchingTAGdata_asString( tagList, POSTCODE_TAG, out theStr ))
            m_postCode = theStr;
      }

   }
}
