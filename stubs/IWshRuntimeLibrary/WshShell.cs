// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary), which cannot be had
// off Windows: only what ShortcutCreator calls. Save writes a small text shortcut file holding
// the target and the working folder.
using System.IO;

namespace IWshRuntimeLibrary
{
	public interface IWshShortcut
	{
		string FullName { get; }
		string TargetPath { get; set; }
		string WorkingDirectory { get; set; }
		void Save();
	}

	public class WshShell
	{
		public object CreateShortcut(string pathLink)
		{
			return new WshShortcut(pathLink);
		}
	}

	class WshShortcut : IWshShortcut
	{
		public WshShortcut(string fullName)
		{
			FullName = fullName;
		}

		public string FullName { get; private set; }
		public string TargetPath { get; set; } = "";
		public string WorkingDirectory { get; set; } = "";

		public void Save()
		{
			File.WriteAllText(FullName, "[Shortcut]\r\nTargetPath=" + TargetPath + "\r\nWorkingDirectory=" + WorkingDirectory + "\r\n");
		}
	}
}
