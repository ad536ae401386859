/*
 * Holds a parcel's colour, size, shape and quantity and converts them to and from four single-line
 * tags. Writing emits COLOUR, SIZE, SHAPE, QUANTITY in that order; reading clears every field and
 * then looks each tag up by name, so the order of tags in the input does not matter and a missing
 * tag leaves its empty or zero default.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorbeRo
{
   public class ParcelInfo
   {
      public string m_colourStr = "";
      public string m_sizeStr = "";
      public string m_shapeStr = "";
      public int m_quantity = 0;  // 10, 20 for e.g. anything, no check for positive... (that would be wrong so assume was non-write!?)

      const string COLOUR_TAG = "COLOUR";
      const string SIZE_TAG = "SIZE";
      const string SHAPE_TAG = "SHAPE";
      const string QUANTITY_TAG = "QUANTITY";

      public ParcelInfo()
      {
         InitClearParcelInfo();
      }

      private void InitClearParcelInfo()
      {
         m_colourStr = "";
         m_sizeStr = "";
         m_shapeStr = "";
         m_quantity = 0;
      }

      //-----------------------------------------------------------------
      public string Write_XML_TAGS_toString()
      {
         StringBuilder sb = new StringBuilder();

         sb.Append( TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( COLOUR_TAG, m_colourStr, XML_TAG_FORMAT.SINGLE_LINE_withNewLineTerminator ) );
         sb.Append( TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( SIZE_TAG, m_sizeStr, XML_TAG_FORMAT.SINGLE_LINE_withNewLineTerminator ) );
         sb.Append( TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( SHAPE_TAG, m_shapeStr, XML_TAG_FORMAT.SINGLE_LINE_withNewLineTerminator ) );
         // The quantity is written as its decimal text, which GetMatchingTAGdata_asInteger parses
         // back when reading.
         sb.Append( TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( QUANTITY_TAG, $"{m_quantity}", XML_TAG_FORMAT.SINGLE_LINE_withNewLineTerminator ) );

         return sb.ToString();
      }


      public void Read_XML_TAGS_fromString(string allTagsStr)
      {
         InitClearParcelInfo();

         List<SingleTAG> tagList;
         TAGreader.ReadAllTopLevelTAGS_fromString( allTagsStr, out tagList );

         string theStr;
         if (TAGparser.GetMatchingTAGdata_asString( tagList, SHAPE_TAG, out theStr ))
            m_shapeStr = theStr;

         if (TAGparser.GetMatchingTAGdata_asString( tagList, COLOUR_TAG, out theStr ))
            m_colourStr = theStr;

         int theInt;
         // If QUANTITY is missing or its text does not parse as an integer, m_quantity stays at
         // the 0 set by the clear above, not the -99 the parser hands back on failure.
         if (TAGparser.GetMatchingTAGdata_asInteger( tagList, QUANTITY_TAG, out theInt ))
            m_quantity = theInt;

         if (TAGparser.GetMatchingTAGdata_asString( tagList, SIZE_TAG, out theStr ))
            m_sizeStr = theStr;
      }


   }
}
