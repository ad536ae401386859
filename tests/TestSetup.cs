using System;
using System.IO;
using System.Reflection;
using Xunit;

// WinForms, the registry store and the current folder are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	static class TestUtil
	{
		public static string NewTempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "tests_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static T Field<T>(object o, string name)
		{
			// Looks up public or non-public instance fields on the runtime type. A missing name
			// gives null from GetField, and the call throws.
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		public static void WaitFor(Func<bool> condition, int seconds = 20)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition() && DateTime.Now < end)
			{
				// Pumps messages so forms and timers on this thread keep running while waiting.
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			Assert.True(condition(), "timed out");
		}
	}
}
