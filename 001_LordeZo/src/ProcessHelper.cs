using System;
using System.Diagnostics;
using System.IO;

namespace LordeZo
{
	/// <summary>
	/// Starts programs and looks for running ones; neither call throws.
	/// </summary>
	public static class ProcessHelper
	{
		/// <summary>
		/// Runs the program in its own folder, so files it names without a path are found there.
		/// A .bat file runs through the command interpreter. With bWaitForExit the call returns
		/// when the program has ended. Returns false when it could not be started.
		/// </summary>
		public static bool StartProcess(string file, string args, bool bWaitForExit = false)
		{
			try
			{
				string fullPath = Path.GetFullPath(file);
				ProcessStartInfo startInfo = new ProcessStartInfo(fullPath, args);
				if (string.Equals(Path.GetExtension(fullPath), ".bat", StringComparison.OrdinalIgnoreCase))
					startInfo = new ProcessStartInfo("cmd.exe", ("/c \"" + fullPath + "\" " + args).TrimEnd());
				startInfo.WorkingDirectory = Path.GetDirectoryName(fullPath);
				startInfo.UseShellExecute = false;

				using (Process process = Process.Start(startInfo))
				{
					if (bWaitForExit)
						process.WaitForExit();
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// "TypeAccent.exe" and "TypeAccent" both look for processes named TypeAccent.
		/// </summary>
		public static bool IsProcessRunning(string exeName)
		{
			try
			{
				string name = exeName;
				if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
					name = name.Substring(0, name.Length - 4);

				Process[] processes = Process.GetProcessesByName(name);
				foreach (Process p in processes)
					p.Dispose();
				return processes.Length > 0;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
