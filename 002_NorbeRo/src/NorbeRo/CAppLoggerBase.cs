/*
 * Contract for writing a coloured message to the application log.
 */
namespace NorbeRo
{
    public abstract class CAppLoggerBase
    {
        public abstract void WriteToAppLogger(string message, TextColour colour);
    }
}
