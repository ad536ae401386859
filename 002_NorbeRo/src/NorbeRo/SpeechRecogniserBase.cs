using System.Collections.Generic;



namespace NorbeRo
{
    /// <summary>
    /// The base class recognises nothing. Derived classes override this to do real recognition.
    /// </summary>
    public abstract class SpeechRecogniserBase 
    {
        public bool m_bSpeechRecognitionWorking = false; 

        /// <summary>
        /// The base returns false with a placeholder phrase, so callers must check the return
        /// value.
        /// </summary>
        public virtual bool GetLastPhraseRecognised_forApp_andReset(out string lastDetectedPhrase) 
        {
            lastDetectedPhrase = "dontUseBaseClassFunc!";
            return false;
        }
    
        // this function must be public, because it is interfaced within the main EXE - basically it is a polymorphic function.
        public virtual void BeginSpeechRecognition(ref List<string> commandsToListenFor) { }
    }



}
