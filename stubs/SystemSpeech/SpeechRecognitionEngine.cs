// Stand-in for System.Speech (the Windows speech recogniser), which Mono lacks, on a machine with
// no microphone: only what LordeZo's SpeechRecognizer calls. The "default audio device" is a text
// source (a file or a named pipe) named by the environment variable SPEECH_STANDIN_INPUT: each
// line that arrives is one utterance, recognised when it is one of the loaded grammar's choices
// and rejected otherwise. Events are raised on the engine's reading thread.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace System.Speech.Recognition
{
	public enum RecognizeMode
	{
		Single,
		Multiple
	}

	public class Choices
	{
		internal readonly List<string> m_phrases = new List<string>();

		public void Add(params string[] phrases)
		{
			m_phrases.AddRange(phrases);
		}
	}

	/// <summary>Holds one set of choices, as SpeechRecognizer builds it.</summary>
	public class GrammarBuilder
	{
		internal readonly List<string> m_phrases = new List<string>();

		public CultureInfo Culture { get; set; } = CultureInfo.CurrentUICulture;

		public void Append(Choices alternateChoices)
		{
			m_phrases.AddRange(alternateChoices.m_phrases);
		}
	}

	public class Grammar
	{
		internal readonly List<string> m_phrases;

		public Grammar(GrammarBuilder builder)
		{
			m_phrases = new List<string>(builder.m_phrases);
		}
	}

	public class RecognitionResult
	{
		internal RecognitionResult(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}

	public class RecognitionEventArgs : EventArgs
	{
		internal RecognitionEventArgs(string text)
		{
			Result = new RecognitionResult(text);
		}

		public RecognitionResult Result { get; private set; }
	}

	public class SpeechRecognizedEventArgs : RecognitionEventArgs
	{
		internal SpeechRecognizedEventArgs(string text) : base(text) { }
	}

	public class SpeechHypothesizedEventArgs : RecognitionEventArgs
	{
		internal SpeechHypothesizedEventArgs(string text) : base(text) { }
	}

	public class SpeechRecognitionRejectedEventArgs : RecognitionEventArgs
	{
		internal SpeechRecognitionRejectedEventArgs(string text) : base(text) { }
	}

	public class SpeechDetectedEventArgs : EventArgs
	{
	}

	public class SpeechRecognitionEngine : IDisposable
	{
		private const string InputVariable = "SPEECH_STANDIN_INPUT";

		private readonly List<string> m_phrases = new List<string>();
		private string m_inputPath;
		private volatile bool m_bDisposed;

		public event EventHandler<SpeechRecognizedEventArgs> SpeechRecognized;
		public event EventHandler<SpeechDetectedEventArgs> SpeechDetected;
		public event EventHandler<SpeechHypothesizedEventArgs> SpeechHypothesized;
		public event EventHandler<SpeechRecognitionRejectedEventArgs> SpeechRecognitionRejected;

		public SpeechRecognitionEngine()
		{
		}

		public SpeechRecognitionEngine(CultureInfo culture)
		{
		}

		public void LoadGrammar(Grammar grammar)
		{
			lock (m_phrases)
			{
				m_phrases.AddRange(grammar.m_phrases);
			}
		}

		/// <summary>Throws as the real engine does on a machine with no audio input.</summary>
		public void SetInputToDefaultAudioDevice()
		{
			string path = Environment.GetEnvironmentVariable(InputVariable);
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				throw new InvalidOperationException("No audio input device (" + InputVariable + " names no text source).");
			}
			m_inputPath = path;
		}

		public void RecognizeAsync(RecognizeMode mode)
		{
			if (m_inputPath == null)
			{
				throw new InvalidOperationException("The input is not set.");
			}
			new Thread(() => ReadUtterances(mode)) { IsBackground = true }.Start();
		}

		/// <summary>Stops the reading, as the real engine stops recognising when released.</summary>
		public void Dispose()
		{
			m_bDisposed = true;
		}

		// reads the source as it grows; a line is one utterance once its newline has arrived
		private void ReadUtterances(RecognizeMode mode)
		{
			using (var reader = new StreamReader(new FileStream(m_inputPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				var line = new System.Text.StringBuilder();
				bool bStop = false;
				while (!bStop && !m_bDisposed)
				{
					int c = reader.Read();
					if (c == -1)
					{
						Thread.Sleep(20);
					}
					else if (c != '\n')
					{
						line.Append((char)c);
					}
					else
					{
						string utterance = line.ToString().Trim();
						line.Clear();
						if (utterance.Length > 0)
						{
							Hear(utterance);
							bStop = mode == RecognizeMode.Single;
						}
					}
				}
			}
		}

		private void Hear(string utterance)
		{
			bool bInGrammar;
			lock (m_phrases)
			{
				bInGrammar = m_phrases.Contains(utterance);
			}

			SpeechDetected?.Invoke(this, new SpeechDetectedEventArgs());
			if (bInGrammar)
			{
				SpeechHypothesized?.Invoke(this, new SpeechHypothesizedEventArgs(utterance));
				SpeechRecognized?.Invoke(this, new SpeechRecognizedEventArgs(utterance));
			}
			else
			{
				SpeechRecognitionRejected?.Invoke(this, new SpeechRecognitionRejectedEventArgs(utterance));
			}
		}
	}
}
