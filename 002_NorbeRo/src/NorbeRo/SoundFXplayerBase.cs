/*
 * Virtual no-op base for sound-effect players; subclasses override loading, triggering and
 * per-update playback, and callers hold this type.
 */
using System.Collections.Generic;



namespace NorbeRo
{
    public class SoundFXplayerBase
    {
        public virtual void InitAndLoadSounds(List<string> fileNames, string pathRelativeToEXEpath) { }

        public virtual void TriggerSoundFX(int sound, bool bIsAsongSnippet, int snippetDurationMillisecs) { }

        public virtual void PlayOrUpdateAnySoundEffects() { }
    };

}
