using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Installer;
using InstallerSharedSettings;
using LordeZo;
using Microsoft.Win32;
using Xunit;
using static Tests.TestUtil;

namespace Tests.InstallerJobs
{
	public class InstallerTests
	{
		const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

		/// <summary>
		/// Sets the complete and abort flags through private fields before disposing, so every test
		/// ends the form in the same state however far it got.
		/// </summary>
		static void CloseQuietly(InstallerMainForm form)
		{
			form.GetType().GetField("m_bInstallIsCompleteOrCancelled", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, true);
			form.GetType().GetField("m_bShouldAbortAndClose", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, true);
			form.Dispose();
		}

		/// <summary>Answers the next message box with the given button, and returns its title.</summary>
		static Func<string> AnswerNextMessageBox(Form owner, string button)
		{
			string text = null;
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				// Any visible form except the owner counts as the box; the timer stops at the
				// first one, so each call answers only one box.
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != owner && f.Visible);
				if (box == null) return;
				timer.Stop();
				text = box.Text;
				// Throws if the box has no button with that text.
				box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
			};
			timer.Start();
			// Null until the box has been seen.
			return () => text;
		}

		/// <summary>Clicks through to the install into the given folder, and returns Next once it says Finish.</summary>
		static Button InstallInto(InstallerMainForm form, string target)
		{
			// Next stays disabled until the welcome page is ready; the path is set on the folder
			// page, then two more clicks start the install.
			Button next = Field<Button>(form, "buttonNext");
			WaitFor(() => next.Enabled);
			next.PerformClick();
			Field<TextBox>(form, "textBoxInstallPath").Text = target;
			next.PerformClick();
			next.PerformClick();
			WaitFor(() => next.Text == "Finish" && next.Enabled, 40);
			return next;
		}

		[Fact]
		public void WelcomeScreen_showsLogoAndVersion_NextAndBackMoveOneScreen()
		{
			var form = new InstallerMainForm();
			form.Show();
			try
			{
				Assert.NotNull(form.Icon);
				Assert.NotNull(Field<PictureBox>(form, "pictureBox_topRightLogo").BackgroundImage);
				Assert.Equal("1.0.0.9", Field<Label>(form, "labelSoftwareVersion").Text);
				TextBox title = Field<TextBox>(form, "textBox_mainTopLeftText");
				Assert.Equal("Welcome to the TypeAccent Setup Wizard", title.Text);

				Button next = Field<Button>(form, "buttonNext");
				WaitFor(() => next.Enabled);
				next.PerformClick();
				Assert.Equal("Select Installation Folder", title.Text);

				// The second line is wider than the label may grow, so it wraps onto more lines.
				GrowLabel line2 = Field<GrowLabel>(form, "label_InstallerSubText_line2");
				Application.DoEvents();
				Assert.True(line2.Width <= 500);
				// At least two lines high, less 2 px of slack for rounding.
				Assert.True(line2.Height >= 2 * TextRenderer.MeasureText("X", line2.Font).Height - 2, "height " + line2.Height);

				Field<Button>(form, "buttonBack").PerformClick();
				Assert.Equal("Welcome to the TypeAccent Setup Wizard", title.Text);
			}
			finally { CloseQuietly(form); }
		}

		[Fact]
		public void Cancel_asksFirst_NoStays_YesExits()
		{
			var form = new InstallerMainForm();
			form.Show();
			try
			{
				Button cancel = Field<Button>(form, "buttonCancel");
				Func<string> asked = AnswerNextMessageBox(form, "No");
				cancel.PerformClick();
				// The box's title is what gets checked.
				Assert.Equal("TypeAccent", asked());
				Assert.False(Field<bool>(form, "m_bShouldAbortAndClose"));

				AnswerNextMessageBox(form, "Yes");
				cancel.PerformClick();
				Assert.True(Field<bool>(form, "m_bShouldAbortAndClose"));
			}
			finally { CloseQuietly(form); }
		}

		[Fact]
		public void NextNextNext_installsFiles_shortcut_uninstallEntry_thenFinishLaunchesApp()
		{
			string src = NewTempDir();
			File.WriteAllText(Path.Combine(src, "a.txt"), "A");
			Directory.CreateDirectory(Path.Combine(src, "sub"));
			File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "B");
			string app = Path.Combine(src, "TypeAccent.exe");
			// The script writes its working folder to started.txt, so launching proves both that
			// the app ran and that it ran from the install folder.
			File.WriteAllText(app, "#!/bin/sh\npwd > started.txt\n");
			Process.Start("chmod", "+x " + app).WaitForExit();

			string target = Path.Combine(NewTempDir(), "TypeAccent");
			string desktop = NewTempDir();
			// Sends the desktop shortcut into a temp folder.
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
			Registry.LocalMachine.CreateSubKey(UninstallKey).Close();
			string oldDir = Environment.CurrentDirectory;
			// Files are copied from the current folder, as the checks on a.txt and sub/b.txt show.
			Environment.CurrentDirectory = src;

			var form = new InstallerMainForm();
			form.Show();
			try
			{
				Button next = InstallInto(form, target);

				Assert.Equal("B", File.ReadAllText(Path.Combine(target, "sub", "b.txt")));
				Assert.True(File.Exists(Path.Combine(target, "a.txt")));
				Assert.Contains("TypeAccent.exe", File.ReadAllText(Path.Combine(desktop, "TypeAccent.lnk")));
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UninstallKey + @"\TypeAccent"))
				{
					Assert.Equal(8, key.ValueCount);
					Assert.Equal("1.0.0.9", key.GetValue("DisplayVersion"));
					Assert.EndsWith("UninstallLauncher.exe", (string)key.GetValue("UninstallString"));
				}
				Assert.Equal("Finished", Field<Label>(form, "label_lightGreyProgressMessage").Text);
				CheckBox launch = Field<CheckBox>(form, "checkBox_launchAppOnExit");
				Assert.True(launch.Visible && launch.Checked);

				next.PerformClick();
				string marker = Path.Combine(target, "started.txt");
				WaitFor(() => File.Exists(marker) && File.ReadAllText(marker).Length > 0);
				Assert.Equal(Path.GetFullPath(target), File.ReadAllText(marker).Trim());
				Assert.True(Field<bool>(form, "m_bInstallIsCompleteOrCancelled"));
			}
			finally
			{
				Environment.CurrentDirectory = oldDir;
				CloseQuietly(form);
			}
		}

		[Fact]
		public void FailedCopy_isReported_andTheAppIsNotOfferedForLaunch()
		{
			// A file stands where the install folder should be, so the folder cannot be made.
			string target = Path.Combine(NewTempDir(), "TypeAccent");
			File.WriteAllText(target, "not a folder");
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", NewTempDir());
			Registry.LocalMachine.CreateSubKey(UninstallKey).Close();

			var form = new InstallerMainForm();
			form.Show();
			try
			{
				InstallInto(form, target);
				Assert.Equal("Copying files failed", Field<Label>(form, "label_lightGreyProgressMessage").Text);
				Assert.False(Field<CheckBox>(form, "checkBox_launchAppOnExit").Visible);
			}
			finally { CloseQuietly(form); }
		}

		[Fact]
		public void RunningTypeAccent_showsWarning_andHoldsNext_untilItEnds()
		{
			string fake = Path.Combine(NewTempDir(), "TypeAccent");
			// A copy of sleep under the app's name makes a process the installer should see; it is
			// killed in the finally if still running.
			File.Copy("/bin/sleep", fake);
			Process.Start("chmod", "+x " + fake).WaitForExit();
			Process running = Process.Start(fake, "60");

			var form = new InstallerMainForm();
			form.Show();
			try
			{
				Button next = Field<Button>(form, "buttonNext");
				Label warning = Field<Label>(form, "labelWarningMessage");
				WaitFor(() => warning.Visible);
				Assert.Contains("Please close existing TypeAccent", warning.Text);
				Assert.False(next.Enabled);

				running.Kill();
				WaitFor(() => !warning.Visible && next.Enabled);
			}
			finally
			{
				if (!running.HasExited) running.Kill();
				CloseQuietly(form);
			}
		}

		[Fact]
		public void InstallStats_writeThenRead_givesValuesBack_andCountsWholeDays()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewTempDir());
			// Installed 2.9 days ago counts as 2 whole days, truncated rather than rounded.
			var written = new TypeAccent.InstallStatsFileHandler
			{
				m_installedDate = DateTime.Now.AddDays(-2.9),
				m_lastNagTime = new DateTime(2021, 3, 4, 5, 6, 7),
				m_totalKeyPresses = 1234,
				m_numNagsSoFar = 5,
				m_SerialNumStr = "SN-1",
				m_LicenceStr = "LIC-2"
			};
			written.WriteInstallStatsFile();

			var read = new TypeAccent.InstallStatsFileHandler();
			Assert.True(read.ReadInstallStatsFile());
			// Compared to the second, since sub-second ticks are not expected to survive the round
			// trip.
			Assert.Equal(written.m_installedDate.ToString("s"), read.m_installedDate.ToString("s"));
			Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), read.m_lastNagTime);
			Assert.Equal(1234, read.m_totalKeyPresses);
			Assert.Equal(5, read.m_numNagsSoFar);
			Assert.Equal("SN-1", read.m_SerialNumStr);
			Assert.Equal("LIC-2", read.m_LicenceStr);
			Assert.Equal(2, read.GetNumDaysAppBeenInstalled());
		}

		[Fact]
		public void SetupFileName_followsVersionAndBuildDate()
		{
			Assert.Equal("TypeAccent_Setup_v1-0-0-9__8-February-2022.exe", InstallerConsts.GetSetupFile_fileName());
		}

		[Fact]
		public void ProgressBar_partialRepaint_keepsTheWholeBarLayout()
		{
			var bar = new CWProgressBarControl { Size = new Size(100, 20), Value = 50, m_foreColor = Color.Red, m_backColor = Color.Blue };
			using (var bmp = new Bitmap(100, 20))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				// Only the right half is repainted: its left part is still empty bar, not fill.
				Rectangle clip = new Rectangle(50, 0, 50, 20);
				g.SetClip(clip);
				// OnPaint is protected, so it is called by reflection with a clipped
				// PaintEventArgs.
				typeof(CWProgressBarControl).GetMethod("OnPaint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(bar, new object[] { new PaintEventArgs(g, clip) });
				Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(60, 10).ToArgb());
			}

			// 500 of 1000 is half, and the two-tone bar is half as bright below.
			var twoTone = new CWProgressBarControl { Size = new Size(100, 20), Maximum = 1000, Value = 500, m_bTwoTone = true, m_foreColor = Color.Red, m_backColor = Color.Blue };
			using (var bmp = new Bitmap(100, 20))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				typeof(CWProgressBarControl).GetMethod("OnPaint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(twoTone, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, 100, 20)) });
				Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(40, 5).ToArgb());
				// The lower half is red halved: 255 / 2 = 127 with integer division.
				Assert.Equal(Color.FromArgb(127, 0, 0).ToArgb(), bmp.GetPixel(40, 15).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(60, 5).ToArgb());
			}
		}
	}
}
