/*
 * Wraps System.Xml.Serialization.XmlSerializer to turn objects into XML files or strings and back.
 * The writers report success as a bool and the readers return null when deserialization fails, so
 * callers check the result instead of catching exceptions. The deserialize methods return object,
 * so callers cast the result to the type they passed in.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace NorbeRo
{
    public class XMLserializer {

        /// <summary>
        /// Returns false on any failure. If serialization throws, the writer is still closed, but the
        /// file may be left partly written.
        /// </summary>
        public static bool SerializeObject_toXMLfile( object theObject, string pathAndFile ) {
            try {
                using( StreamWriter writer = new StreamWriter( pathAndFile ) ) {
                    // The serializer is built from the object's runtime type, so a null theObject
                    // throws here, and the exception is caught as a failure.
                    XmlSerializer serializer = new XmlSerializer( theObject.GetType() );
                    serializer.Serialize( writer, theObject );
                    writer.Close();
                }
                return true;
            } catch( System.Exception e ) {
                e.ToString();
                return false;
            }
        }


        public static object DeSerializeXMLfile_toObject( string pathAndFile, System.Type objectType ) {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer( objectType );
            // The FileStream is opened outside the try, so a missing file throws to the caller;
            // only a failure inside Deserialize returns null.
            using( Stream reader = new FileStream( pathAndFile, FileMode.Open ) ) {
                try {
                    return serializer.Deserialize( reader );
                }
                catch( System.Exception e ) {
                    e.ToString();
                    return null;
                }
            }
        }
        ////////////////////////////////////////////////////////////////////////////////////


        public static bool Serialize_toMemString( object objectToSerialize, out string deserializedStr, System.Type objectType ) {
            try {
                // The XML written to the memory stream is decoded back to a string as UTF-8.
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer serializer = new XmlSerializer( objectType );
                serializer.Serialize( memoryStream, objectToSerialize );
                // On failure the out string holds the exception text instead of XML.
                UTF8Encoding encoding = new UTF8Encoding();
                deserializedStr = encoding.GetString( memoryStream.ToArray() );
                return true;
            }
            catch( System.Exception e ) {
                deserializedStr = e.ToString();
                return false;
            }
        }

        public static object Deserialize_fromMemString( string xmlString, System.Type objectType ) {
            try {
                // The string is encoded as UTF-8 before deserializing; malformed XML or a type
                // mismatch returns null.
                MemoryStream memoryStream = new MemoryStream( System.Text.Encoding.UTF8.GetBytes( xmlString ) );
                XmlSerializer serializer = new XmlSerializer( objectType );
                return serializer.Deserialize( memoryStream );
            }
            catch( System.Exception e ) {
                e.ToString();
                return null;
            }
        }
        ////////////////////////////////////////////////////////////////
    }
}
