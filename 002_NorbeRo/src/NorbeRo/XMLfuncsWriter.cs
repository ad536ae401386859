/*
 * Builds an element string "<NAME>contents</NAME>" in one of three layouts: a single line with or
 * without a trailing CRLF, or the tags on their own lines with the contents tab-indented between
 * them. The name and the contents are inserted as given, with no escaping.
 */
namespace NorbeRo {
    public class TAGwriter {
        public static string WriteTAG_openCloseAndContents_withNewLines_andTabs( string TAG_NAME, string contentsStr, XML_TAG_FORMAT tagFormat ) {
            string openTAG =  "<"+TAG_NAME+">";
            string closeTAG = "</"+TAG_NAME+">";

            if( tagFormat == XML_TAG_FORMAT.SINGLE_LINE_withNewLineTerminator ) {
                return openTAG + contentsStr + closeTAG + "\r\n";
            }
            if( tagFormat == XML_TAG_FORMAT.SINGLE_LINE_noNewLineTerminator ) {
                return openTAG + contentsStr + closeTAG;
            }
            else if( tagFormat == XML_TAG_FORMAT.TAGS_ABOVE_AND_BELOW ) {
                string contentsStrTabbed = StringFuncs.MultiLineTabIndent( contentsStr );
                return openTAG+"\r\n" + StringFuncs.AddNewLineEnding_ofNotAlready( contentsStrTabbed ) + closeTAG + "\r\n";
            }
            // Any other XML_TAG_FORMAT value returns this marker text instead of throwing.
            return "unknownTAGformat";
        }
        /////////////////////////////////////////////////////////////////////////////////////////
    }
    /////////////////////////////////////////////////////////////////////////////
    
    public enum XML_TAG_FORMAT {
        SINGLE_LINE_withNewLineTerminator,
        SINGLE_LINE_noNewLineTerminator,
        TAGS_ABOVE_AND_BELOW
    }
////////////////////////////////////////////////////////
}
