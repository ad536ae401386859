/*
 * Pairs one ParcelInfo with one DelivAddress and writes them as two nested blocks, PARCELINFO then
 * DELIVADDRESS_TAG, each wrapping the child's own tag text. Reading reverses this: TAGreader turns
 * the text into a tag list, each block's contents go to the matching child reader, and a block
 * that is absent leaves that child in its cleared state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorbeRo
{
   public class Delivery
   {
      // something to store parcel shape
      // e.g. data like quantity, colour, shape, size, dest address 
      ParcelInfo m_parcelInfo;
      DelivAddress m_delivAddress;

      const string PARCELINFO_TAG = "PARCELINFO";
      /// <summary>
      /// The text written to files is this whole string, including the _TAG suffix, and reading
      /// matches it exactly, so changing it makes previously saved deliveries lose their address.
      /// </summary>
      const string DELIVADDRESS_TAG = "DELIVADDRESS_TAG";
      
      public Delivery()
      {
         InitClearDeliveryData();
      }
      /// <summary>
      /// Builds both parts directly from the given values instead of clearing first; quantity is
      /// stored as given with no range check.
      /// </summary>
      public Delivery(string col, string size, string shape,int quanity,string street, string postcode)
      {
         m_parcelInfo = new ParcelInfo();
         m_parcelInfo.m_colourStr = col;
         m_parcelInfo.m_sizeStr = size;
         m_parcelInfo.m_shapeStr = shape;
         m_parcelInfo.m_quantity = quanity;

         m_delivAddress = new DelivAddress();
         m_delivAddress.m_street = street;
         m_delivAddress.m_postCode = postcode;
      }

      private void InitClearDeliveryData()
      {
         m_parcelInfo = new ParcelInfo();
         m_delivAddress = new DelivAddress();
      }


      public string Write_XML_TAGS_toString()
      {
         StringBuilder sb = new StringBuilder();

         string parcelInfoStr = m_parcelInfo.Write_XML_TAGS_toString();
         string delivPart1 = TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( PARCELINFO_TAG, parcelInfoStr, XML_TAG_FORMAT.TAGS_ABOVE_AND_BELOW );
         sb.Append( delivPart1 );

         string delivAddressStr = m_delivAddress.Write_XML_TAGS_toString();
         string delivPart2 = TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( DELIVADDRESS_TAG, delivAddressStr, XML_TAG_FORMAT.TAGS_ABOVE_AND_BELOW );
         sb.Append( delivPart2 );

         return sb.ToString();
      }

      public void FillDeliveryFromXMLstring(string fullXMLstr)
      {
         // Fresh child objects replace any earlier data before parsing begins.
         InitClearDeliveryData();

         List<SingleTAG> tagList;
         TAGreader.ReadAllTopLevelTAGS_fromString( fullXMLstr, out tagList );

         string theParcelInfoStr;
         if (TAGparser.GetMatchingTAGdata_asString( tagList, PARCELINFO_TAG, out theParcelInfoStr ))
            m_parcelInfo.Read_XML_TAGS_fromString( theParcelInfoStr );

         string theDelivAddressStr;
         if (TAGparser.GetMatchingTAGdata_asString( tagList, DELIVADDRESS_TAG, out theDelivAddressStr ))
            m_delivAddress.ReadDelivAddress_fromXMLstr( theDelivAddressStr );
      }

   }
}
