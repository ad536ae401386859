using System;
using System.Collections.Generic;
using System.Linq;

// SpeechRecognition things
using System.Globalization;
using System.Speech.Recognition;	// for speech rec functionality

namespace LordeZo
{
	// - It can listen for a word, and report it the first time it is detected
	public class SpeechRecognizer : NorbeRo.SpeechRecogniserBase
	{
		/// <summary>
		/// Replaced by a culture-specific engine in BeginSpeechRecognition; this first instance is
		/// never started here.
		/// </summary>
		private SpeechRecognitionEngine m_recEngine = new SpeechRecognitionEngine();
		
		/// <summary>
		/// A copy, so later edits to the caller's list do not change what gets reported. While it
		/// is null, nothing is reported.
		/// </summary>
		private List<String> m_wantedCommandsCopy;
		
		string m_lastPhraseRecognised_forApp = "";

		/// <summary>
		/// An empty string means nothing is pending, so a phrase is handed out only once. If
		/// several arrive between polls, only the latest survives.
		/// </summary>
		override public bool GetLastPhraseRecognised_forApp_andReset(out string lastDetectedPhrase)
		{
			if(m_lastPhraseRecognised_forApp == "")
			{
				lastDetectedPhrase = "";
				return false;
			}

			// return copy and clear original
			lastDetectedPhrase = m_lastPhraseRecognised_forApp;
			m_lastPhraseRecognised_forApp = "";
			return true;
		}

		// =============================================
		override public void BeginSpeechRecognition(ref List<String> commandsToListenFor)
		{
			try
			{
				string localeStr = "en-GB";					// locale in BCP 47 language tags.
															// en-US
															// en-GB
															// fr-FR
															// de-DE

				m_wantedCommandsCopy = new List<string>(commandsToListenFor);
				

				// Create and load a grammar.
				Choices cmds = new Choices();


				// Letters a–z are added to the grammar so stray sounds can match a letter instead
				// of being forced onto a command. IsWordInWantedList then drops them, e.g. "x" is
				// not reported unless it is a command.
				string[] wantedCommandsArr_includingUnwanted = GetStringArr_includingUnwantedWords(ref commandsToListenFor);
				cmds.Add(wantedCommandsArr_includingUnwanted);


				GrammarBuilder gb = new GrammarBuilder();

				// Specify the culture to match the recognizer in case we are running in a different culture.                                 
				gb.Culture = new System.Globalization.CultureInfo(localeStr);

				// Add the commands
				gb.Append(cmds);

				// Create the Grammar instance.
				Grammar g = new Grammar(gb);

				// Built with the grammar's culture so the engine and the grammar match. The engine
				// before it, from the field or an earlier call, is stopped and released first.
				m_recEngine.Dispose();
				m_recEngine = new SpeechRecognitionEngine(gb.Culture);
				m_recEngine.LoadGrammar(g);

				// Configure input to the speech recognizer.
				try	// because if we don't have a default audio device nothing works, and this method will fail
				{
					// With no default audio device the method returns before the handlers are
					// attached, and m_bSpeechRecognitionWorking is not set true.
					m_recEngine.SetInputToDefaultAudioDevice();
				}
				catch (Exception e)
				{
					e.ToString();
					return;
				}

				m_recEngine.SpeechRecognized += new EventHandler<SpeechRecognizedEventArgs>(RecEngine_SpeechRecognized);
				m_recEngine.SpeechDetected += new EventHandler<SpeechDetectedEventArgs>(RecEngine_SpeechDetected);
				m_recEngine.SpeechHypothesized += new EventHandler<SpeechHypothesizedEventArgs>(RecEngine_SpeechHypothesized);
				m_recEngine.SpeechRecognitionRejected += new EventHandler<SpeechRecognitionRejectedEventArgs>(RecEngine_SpeechRejected);

				// Start recognition.
				m_recEngine.RecognizeAsync(RecognizeMode.Multiple);

				// Reached only when recognition has started; any earlier exception leaves the flag
				// untouched.
				m_bSpeechRecognitionWorking = true;
			} 
			catch (Exception)
			{
				// skip and responsiveness will be lost
			}
		}


		// - we need to create a list of all the valid chars we expect us to be commands too. e.g. all ascii chars, digits, + "-"
		private string[] GetStringArr_includingUnwantedWords(ref List<String> commandsToListenFor)
		{
			List<string> unwantedCharsArr = new List<string>() { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z"};


			unwantedCharsArr.AddRange(commandsToListenFor);


			string[] strArr = unwantedCharsArr.ToArray();


			return strArr;
		}


		// - check if speech reconition recognised a word that we actually want to listen for
		private bool IsWordInWantedList(string theWord)
		{
			if (m_wantedCommandsCopy != null)
			{
				for (int i = 0; i < m_wantedCommandsCopy.Count; i++)
				{
					// Exact, case-sensitive comparison.
					if (theWord == m_wantedCommandsCopy[i])
						return true;
				}

			}

			return false;
		}
		
		// Recognition event handler
		private void RecEngine_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
		{
			// Overwrites any phrase the app has not read yet.
			string str = e.Result.Text;

			// we need to check if it's one we actuall want, as we might detect garbage
			if (IsWordInWantedList(str))
			{
				// let the app read it and deal with it (pass back on demand)
				m_lastPhraseRecognised_forApp = str;
			}
		}

		private void RecEngine_SpeechDetected(object sender, SpeechDetectedEventArgs e)
		{
		}

		private void RecEngine_SpeechHypothesized(object sender, SpeechHypothesizedEventArgs e)
		{
		}
		private void RecEngine_SpeechRejected(object sender, SpeechRecognitionRejectedEventArgs e)
		{
		}

	}

}
