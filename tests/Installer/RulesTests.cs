using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using LordeZo;
using NorbeRo;
using Xunit;
using static Tests.TestUtil;

namespace Tests.InstallerJobs
{
	public class CSscanfTests
	{
		[Fact]
		public void Scan_readsNumbersWhileTheLiteralTextMatches()
		{
			var values = new List<int> { 99 };
			Assert.Equal(6, CSscanf.Scan("inst = 1:2:-2020__3:4:5", "inst = {0}:{1}:{2}__{3}:{4}:{5}", ref values));
			Assert.Equal(new[] { 1, 2, -2020, 3, 4, 5 }, values);

			// A 7-number pattern on a 6-number string stops at the end of the input.
			Assert.Equal(6, CSscanf.Scan("1_2_2020 3_4_5", "{0}_{1}_{2} {3}_{4}_{5} {6}", ref values));
			// Another key: nothing read, and the list is refilled.
			Assert.Equal(0, CSscanf.Scan("nags = 4", "press = {0}", ref values));
			Assert.Empty(values);
			// A mismatch after some numbers gives the count read so far.
			Assert.Equal(2, CSscanf.Scan("1:2-3", "{0}:{1}:{2}", ref values));
		}

		[Fact]
		public void StringToDateTime_acceptsTheSixNumberForm()
		{
			System.DateTime dt;
			Assert.True(TimeFuncs.StringToDateTime("4_3_2021 5_6_7", out dt));
			Assert.Equal(new System.DateTime(2021, 3, 4, 5, 6, 7), dt);
		}
	}

	public class ProcessHelperTests
	{
		[Fact]
		public void IsProcessRunning_dropsExe_andSaysFalseForNone()
		{
			Assert.True(ProcessHelper.IsProcessRunning(Process.GetCurrentProcess().ProcessName + ".exe"));
			Assert.False(ProcessHelper.IsProcessRunning("NoSuchProgram_xyz.exe"));
		}

		[Fact]
		public void StartProcess_runsInTheFilesFolder_waits_andDoesNotThrowOnAMissingFile()
		{
			string dir = NewTempDir();
			string script = Path.Combine(dir, "job.sh");
			File.WriteAllText(script, "#!/bin/sh\nsleep 1\necho \"$1\" > out.txt\n");
			Process.Start("chmod", "+x " + script).WaitForExit();

			Assert.True(ProcessHelper.StartProcess(script, "done", true));
			Assert.Equal("done", File.ReadAllText(Path.Combine(dir, "out.txt")).Trim());
			Assert.False(ProcessHelper.StartProcess(Path.Combine(dir, "missing.exe"), ""));
		}
	}
}
