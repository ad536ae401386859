/*
 * Keeps one day's list of Delivery objects with a single timestamp and saves or loads them as a
 * fixed-name file in the current tag format. The text is a DATETIME block followed by one DELIVERY
 * block per entry, each wrapping that delivery's own nested tags; loading restores the date and
 * builds a new Delivery for every DELIVERY block found, in file order. Loading always clears
 * first, so an unreadable file leaves an empty list and the zero date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorbeRo
{
   public class SingleDayDelivery
   {
      // datetime of delivery...
      DateTime m_theDateTime = new DateTime( 0 );    

      // list of deliveries...
      List<Delivery> m_deliveryList;

      const string DELIVERY_TAG = "DELIVERY";
      const string DATETIME_TAG = "DATETIME";

      const string m_deliveryFile = "singleDayDeliveries.xml";

      //=============

      public SingleDayDelivery()
      {
         m_deliveryList = new List<Delivery>();
      }

      // *** the dummy version of the deliveries...
      public void CreateRandomDeliveries()
      {
         m_deliveryList = new List<Delivery>();
         m_deliveryList.Add( new Delivery( "green", "small", "round", 10, "long street", "ABCD" ) );
         m_deliveryList.Add( new Delivery( "yellow", "medium", "triangle", 20, "short street", "ZZ1234" ) );

         // Unlike the fixed deliveries, the timestamp comes from the clock, so each call gives
         // different saved text.
         m_theDateTime = System.DateTime.Now;
      }

      public void ClearDeliveryData()
      {
         m_theDateTime = new DateTime( 0 );    
         m_deliveryList.Clear();
      }



      //----------------------------------------

      public string WriteSingleDayDeliveries_toXMLstring(  )
      {
         StringBuilder sb = new StringBuilder();

         // The date goes first; LoadDeliveries reads it back with TimeFuncs.StringToDateTime, so
         // this format and that parser must stay in step.
         string dateTimeStr = TimeFuncs.GetLongDataAndTimeStr_noMsecs( m_theDateTime );
         string data1 = TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( DATETIME_TAG, dateTimeStr, XML_TAG_FORMAT.TAGS_ABOVE_AND_BELOW );
         sb.Append( data1 );

         for(int i=0; i<m_deliveryList.Count; i++)
         {
            string deliveryStr = m_deliveryList[i].Write_XML_TAGS_toString();
            string dataDelivery = TAGwriter.WriteTAG_openCloseAndContents_withNewLines_andTabs( DELIVERY_TAG, deliveryStr, XML_TAG_FORMAT.TAGS_ABOVE_AND_BELOW );
            sb.Append( dataDelivery );
         }

         return sb.ToString();
      }

      public void SaveDeliveries()
      {
         string xmlStr = WriteSingleDayDeliveries_toXMLstring();

         FileIO.WriteStringToFile( m_deliveryFile, xmlStr );

      }


      public void LoadDeliveries()
      {
         ClearDeliveryData();

         string mainStr;
         if (FileIO.GetFileContents_asString( m_deliveryFile, out mainStr ))
         {
            List<SingleTAG> tagList;
            TAGreader.ReadAllTopLevelTAGS_fromString( mainStr, out tagList );

            string dateTimeStr;
            if (TAGparser.GetMatchingTAGdata_asString( tagList, DATETIME_TAG, out dateTimeStr ))
            {
               DateTime theDateTime;
               // A date that does not parse is ignored, leaving the zero DateTime set by
               // ClearDeliveryData.
               if (TimeFuncs.StringToDateTime( dateTimeStr, out theDateTime ))
                  m_theDateTime = theDateTime;
            }

            // Every DELIVERY block is collected, not just the first as with DATETIME, because the
            // day holds many deliveries.
            List<string> matchingTagStrings = TAGparser.GetAllContentStrings_thatMatchTAGname( tagList, DELIVERY_TAG );

            for (int i = 0; i < matchingTagStrings.Count; i++)
            {
               string deliveryStr = matchingTagStrings[i];
               Delivery theDelivery = new Delivery();
               theDelivery.FillDeliveryFromXMLstring( deliveryStr );

               m_deliveryList.Add( theDelivery );
            }
         }

      }



   }
}
