/*
 * Plays sound effects through one WPF MediaPlayer per file, indexed in the order of the file list.
 * TriggerSoundFX only records a request; PlayOrUpdateAnySoundEffects carries it out and also stops
 * a timed snippet, so it has to be called repeatedly. A song snippet starts at a random position,
 * and one of those later calls stops it once its length has passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Media;
using NorbeRo;

namespace LordeZo
{

    

    public class SoundFXplayer : SoundFXplayerBase
    {
        protected double m_volume = 1.0;
        protected List<MediaPlayer> m_mediaPlayerSFX;
        protected MediaPlayer m_mediaPlayerMusic;
        protected int m_numSoundEffects = -99;
        protected int m_soundFXindexToPlay = -99;
        protected bool m_bShouldTriggerNewSoundEffect = false;
        protected int m_iSnippetLengthInMillisecs = -99;
        protected bool m_bItsAsongSnippet = false;
        protected int m_sampleIndexToStop = -99;
        protected bool m_bIsAsampleToStop = false;
        protected DateTime m_timeSampleShouldBeStopped = new DateTime(0);

        
        /// <summary>
        /// The executing assembly's directory is combined with the relative path, and each file
        /// name is then appended by plain concatenation, so the relative path must end with a
        /// directory separator.
        /// </summary>
        public override void InitAndLoadSounds(List<string> fileNames, string pathRelativeToEXEpath)
        {
            
            m_numSoundEffects = fileNames.Count;
            m_mediaPlayerSFX = new List<MediaPlayer>();

            for(int i=0; i< m_numSoundEffects; i++)
            {
                m_mediaPlayerSFX.Add(new MediaPlayer());
            }

            string          DLLpath                     =   Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string          baseAudioFilePath           =   Path.Combine(DLLpath, pathRelativeToEXEpath);

            for (int i = 0; i < m_numSoundEffects; i++)
            {
                LoadSoundFX(baseAudioFilePath, i, fileNames[i]);
            }
        }


        /// <summary>
        /// A missing file shows a message box and leaves that player unopened.
        /// </summary>
        private void LoadSoundFX(string audioFilePath, int index, string fileName)
        {
            string filePathName = audioFilePath + fileName;
            if(!File.Exists(filePathName))
            {
                MessageBox.Show("cannot find: " + filePathName);
                return;
            }



            m_mediaPlayerSFX[index].Open(new Uri(filePathName));
        }

        /// <summary>
        /// Only one pending request is kept; a second call before the next update replaces the
        /// first.
        /// </summary>
        public override void TriggerSoundFX(int sound, bool bIsAsongSnippet, int snippetDurationInMillisecs)
        {
            
            m_soundFXindexToPlay = sound;
            m_bItsAsongSnippet = bIsAsongSnippet;
            m_iSnippetLengthInMillisecs = snippetDurationInMillisecs;

            m_bShouldTriggerNewSoundEffect = true;
        }

        public override void PlayOrUpdateAnySoundEffects()
{
            // Only one snippet stop is tracked, so starting a new snippet replaces the previous
            // stop time and index.
            if (m_bIsAsampleToStop)
    {
        DateTime currentTime = DateTime.Now;
        if (currentTime >= m_timeSampleShouldBeStopped)
        {
            int index = m_sampleIndexToStop;
            MediaPlayer player = m_mediaPlayerSFX[index];
            player.Stop();
            m_bIsAsampleToStop = false;
        }
    }


    if (m_bShouldTriggerNewSoundEffect)
    {
        m_bShouldTriggerNewSoundEffect = false;

        int index = m_soundFXindexToPlay;
        // The current volume is applied at each play, so a volume change takes effect on the next
        // triggered sound.
        m_mediaPlayerSFX[index].Volume = m_volume;

        

        if (m_bItsAsongSnippet)
        {
                System.Windows.Duration dur;
            dur = m_mediaPlayerSFX[index].NaturalDuration;
            TimeSpan    totalTimeSpan = dur.TimeSpan;
            int     totMillisecs = (int) totalTimeSpan.TotalMilliseconds;

            // Example: a 60000 ms track with a 5000 ms snippet starts at a random point from 0 to
            // 54999 ms.
            int maxStartTimeMillisecs = totMillisecs- m_iSnippetLengthInMillisecs;
            int randomStartTimeMillisecs = new Random().Next(maxStartTimeMillisecs);

                    m_mediaPlayerSFX[index].Position = new TimeSpan(0,0,0,0, randomStartTimeMillisecs);
                    m_sampleIndexToStop = index;
            m_timeSampleShouldBeStopped = DateTime.Now + new TimeSpan(0, 0, 0, 0, m_iSnippetLengthInMillisecs);
            m_bIsAsampleToStop = true;
        }
        else
        {
            //just play it's whole time
            m_mediaPlayerSFX[index].Position = new TimeSpan(0, 0, 0); // rewind to start if it's already been played!
        }
        m_mediaPlayerSFX[index].Play();
    }
}
    }
}
