using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using InstallerSharedSettings;
using LordeZo;
using NorbeRo;
using Xunit;
using static Tests.TestUtil;
using Timer = System.Windows.Forms.Timer;

namespace Tests.SetupAndPrint
{
	public class SetupAndPrintTests
	{
		/// <summary>
		/// Climbs from the test binary's folder towards the root until a folder holds
		/// stubs/cmd/cmd.exe. If none does, the walk reaches a null directory, Path.Combine throws
		/// and the type fails to initialize.
		/// </summary>
		static SetupAndPrintTests()
		{
			// The batch files run through the cmd.exe stand-in in stubs/cmd.
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "stubs", "cmd", "cmd.exe")))
				dir = Path.GetDirectoryName(dir);
			// ':' is the Unix PATH separator. The stub folder goes first so its cmd.exe is found
			// before any other on PATH.
			Environment.SetEnvironmentVariable("PATH", Path.Combine(dir, "stubs", "cmd") + ":" + Environment.GetEnvironmentVariable("PATH"));
		}

		/// <summary>Makes the modal call while a UI-thread timer hands the topmost open form to step
		/// until step returns true; on an error or past the time limit it closes the open forms.</summary>
		static void Modal(Action call, Func<Form, bool> step, int seconds = 90)
		{
			Exception error = null;
			bool done = false;
			DateTime end = DateTime.Now.AddSeconds(seconds);
			Timer timer = new Timer { Interval = 100 };
			// A WinForms timer ticks only while this thread pumps messages, so the step runs
			// inside the modal loop that call() enters.
			timer.Tick += (s, e) =>
			{
				// The last visible open form is taken as the topmost one. Hidden forms are
				// skipped.
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				// Ticks after completion do nothing. While no form is visible the deadline is not
				// checked either; if none ever shows, the assert at the end reports it.
				if (done || top == null) return;
				try { done = step(top); }
				catch (Exception ex) { error = ex; }
				// The deadline counts only for a step that keeps returning false.
				if (error == null && !done && DateTime.Now > end) error = new TimeoutException("modal step not done: " + top.Text);
				if (error == null) return;
				done = true;
				// Closing every form ends the modal loops so call() can return. ToList copies the
				// list first, because closing changes OpenForms.
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
			};
			timer.Start();
			try { call(); }
			finally { timer.Dispose(); }
			if (error != null) throw new Exception("in the modal step", error);
			Assert.True(done, "no modal form was shown");
		}

		/// <summary>Answers the message box DoIt or the update check shows, and gives its text.</summary>
		static string MessageBoxText(Action call)
		{
			string text = null;
			Modal(call, form =>
			{
				// Read by reflection, so the form must have a field with exactly this name.
				text = Field<string>(form, "msgbox_text");
				form.Close();
				return true;
			});
			return text;
		}

		// ---- setup file ----

		static string MakeSetupFolders(bool with7zDll, out string install)
		{
			string root = NewTempDir();
			string build = Directory.CreateDirectory(Path.Combine(root, "Build")).FullName;
			install = Directory.CreateDirectory(Path.Combine(root, "Install")).FullName;
			foreach (string name in new[] { "TypeAccent.exe", "Installer.exe", "LordeZo.dll", "7z.exe" })
				File.WriteAllText(Path.Combine(build, name), name + " contents");
			if (with7zDll)
				File.WriteAllText(Path.Combine(build, "7z.dll"), "7z.dll placeholder");
			File.WriteAllText(Path.Combine(install, "7zS.sfx"), "7zS.sfx placeholder\n");
			// InstallerConsts gives the folders relative to the setup creator's build folder.
			return Directory.CreateDirectory(Path.Combine(root, "SetupCreator", "bin", "Release", "net48")).FullName;
		}

		/// <summary>
		/// The InstallerConsts paths are relative to the current folder. That folder is
		/// process-wide, so it is restored in finally even if DoIt throws.
		/// </summary>
		static bool DoIt(string creatorDir, ref string result)
		{
			string oldDir = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(creatorDir);
			try
			{
				return new SetupFileCreator().DoIt(InstallerConsts.m_pathToMainAppBuildFolder_relativeToSetupCreatorBuildPath,
					InstallerConsts.m_finalSetupInstallPath_relativeToSetupCreatorBuildPath, InstallerConsts.m_finalSetupFileName,
					InstallerConsts.m_installerAppToRunOnExtraction, InstallerConsts.m_installationMessage, ref result);
			}
			finally { Directory.SetCurrentDirectory(oldDir); }
		}

		[Fact]
		public void DoIt_joinsSfxConfigAndArchive_intoTheSetupFile()
		{
			string install;
			string creatorDir = MakeSetupFolders(true, out install);
			string result = "";
			Assert.True(DoIt(creatorDir, ref result));

			byte[] sfx = File.ReadAllBytes(Path.Combine(install, "7zS.sfx"));
			byte[] config = File.ReadAllBytes(Path.Combine(install, "config.txt"));
			byte[] archive = File.ReadAllBytes(Path.Combine(install, "Archive.7z"));
			// The setup file is the sfx bytes, then config.txt, then the archive, with nothing
			// between them.
			Assert.Equal(sfx.Concat(config).Concat(archive), File.ReadAllBytes(Path.Combine(install, InstallerConsts.m_finalSetupFileName)));
			Assert.Equal(";!@Install@!UTF-8!\r\nTitle=\"Archive Extractor\"\r\nBeginPrompt=\"" + InstallerConsts.m_installationMessage
				+ "\"\r\nRunProgram=\"Installer.exe\"\r\n;!@InstallEnd@!\r\n", File.ReadAllText(Path.Combine(install, "config.txt")));

			// Standard output is read to the end before waiting, so a full pipe cannot block 7z.
			Process list = Process.Start(new ProcessStartInfo("7z", "l " + Path.Combine(install, "Archive.7z")) { UseShellExecute = false, RedirectStandardOutput = true });
			string listing = list.StandardOutput.ReadToEnd();
			Assert.True(list.WaitForExit(60000));
			Assert.Equal(0, list.ExitCode);
			foreach (string name in new[] { "TypeAccent.exe", "Installer.exe", "LordeZo.dll" })
				Assert.Contains(name, listing);
			Assert.StartsWith("Setup file created\r\n" + InstallerConsts.m_finalSetupFileName + "\r\nin folder:\r\n" + install, result);
		}

		[Fact]
		public void DoIt_without7zDll_saysSo_andMakesNothing()
		{
			string install;
			string creatorDir = MakeSetupFolders(false, out install);
			string result = "";
			bool ok = true;
			// ok starts true so the assert shows that DoIt itself returned false.
			Assert.StartsWith("7z.dll does not exist in ", MessageBoxText(() => ok = DoIt(creatorDir, ref result)));
			Assert.False(ok);
			// Only the sfx from MakeSetupFolders is left: no config, archive or setup file was
			// written.
			Assert.Equal(new[] { "7zS.sfx" }, Directory.GetFiles(install).Select(Path.GetFileName));
		}

		// ---- software update ----

		const string NewerSetup = "TypeAccent_Setup_v1-0-1-0__1-March-2022.exe";

		/// <summary>Serves the files of a folder on 127.0.0.1 until closed.</summary>
		static HttpListener Serve(string folder, out string root)
		{
			// Binding to port 0 lets the OS pick a free port. The probe is stopped so HttpListener
			// can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(root);
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					HttpListenerContext c;
					// GetContext throws once the listener is closed, which ends this thread.
					try { c = listener.GetContext(); }
					catch (Exception) { return; }
					// The URL path is looked up under the folder. A missing file gets a 404 with
					// no body.
					string file = Path.Combine(folder, c.Request.Url.AbsolutePath.TrimStart('/'));
					if (File.Exists(file))
					{
						byte[] bytes = File.ReadAllBytes(file);
						c.Response.OutputStream.Write(bytes, 0, bytes.Length);
					}
					else
						c.Response.StatusCode = 404;
					c.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		/// <summary>Runs the update check against a page, named relative to the root, listing the given setup files as a folder listing does.</summary>
		static void CheckForUpdate(string served, string downloadFolder, params string[] listed)
		{
			// One anchor per name, the form a folder listing has.
			File.WriteAllText(Path.Combine(served, "downloadTest.htm"),
				string.Concat(listed.Select(name => "<p><a href=\"" + name + "\">" + name + "</a></p>\n")));
			string root;
			using (HttpListener server = Serve(served, out root))
			{
				FileDownloadInfo info;
				SoftwareUpdateHelper.CheckFor_andOfferToDo_softwareVersionUpdate(null, true, "TypeAccent", downloadFolder, root, "downloadTest.htm",
					InstallerConsts.GetFirstCommonPart_ofSetupFileName(), InstallerConsts.ASSEMBLY_STRING_versionString, true, true, out info);
			}
		}

		[Fact]
		public void UpdateCheck_offersTheNewerSetup_andUpdateDownloadsAndStartsIt()
		{
			// The newer "setup" is a program that leaves a file in its folder when it runs.
			string served = NewTempDir();
			string source = Path.Combine(served, "setup.cs");
			// started.txt is written to the process's working folder. It is expected in the
			// downloads folder, so the update must start the setup from there.
			File.WriteAllText(source, "class Setup { static void Main() { System.IO.File.WriteAllText(\"started.txt\", \"\"); } }");
			Assert.True(Process.Start("mcs", "-out:" + Path.Combine(served, NewerSetup) + " " + source).WaitForExit(60000));
			string downloads = Path.Combine(NewTempDir(), "update_download");

			string message = null;
			Modal(() => CheckForUpdate(served, downloads, InstallerConsts.m_finalSetupFileName, NewerSetup), form =>
			{
				message = Field<Label>(form, "labelMessage").Text;
				Field<Button>(form, "buttonUpdate").PerformClick();
				return true;
			});
			Assert.StartsWith("Version 1.0.1.0 of TypeAccent is available.", message);
			Assert.Equal(File.ReadAllBytes(Path.Combine(served, NewerSetup)), File.ReadAllBytes(Path.Combine(downloads, NewerSetup)));
			WaitFor(() => File.Exists(Path.Combine(downloads, "started.txt")), 60);
		}

		[Fact]
		public void UpdateCheck_sameOrOlderVersionsOnly_saysNoNewUpdates()
		{
			Assert.Equal("No new updates available", MessageBoxText(() =>
				CheckForUpdate(NewTempDir(), NewTempDir(), "TypeAccent_Setup_v1-0-0-8__1-January-2022.exe", InstallerConsts.m_finalSetupFileName)));
		}

		[Fact]
		public void UpdateForm_failedDownload_isShownInTheForm_andCancelCloses()
		{
			string downloads = NewTempDir();
			string message = null;
			// The page lists a newer setup that the server does not have.
			Modal(() => CheckForUpdate(NewTempDir(), downloads, NewerSetup), form =>
			{
				Label label = Field<Label>(form, "labelMessage");
				// First pass: click Update and return false, so the same form is stepped again
				// after the download fails. Second pass: read the failure text and cancel.
				if (message == null)
				{
					message = label.Text;
					Field<Button>(form, "buttonUpdate").PerformClick();
					return false;
				}
				message = label.Text;
				Field<Button>(form, "buttonCancel").PerformClick();
				return true;
			});
			Assert.StartsWith("The download failed:", message);
			Assert.False(File.Exists(Path.Combine(downloads, "started.txt")));
		}

		// ---- printing ----

		[Fact]
		public void PrintPreview_showsTwoPages_andPrintingFromItLandsAPdf()
		{
			string pdfFolder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
			// Two seconds earlier, so a PDF stamped right at the start still counts.
			DateTime start = DateTime.Now.AddSeconds(-2);
			string file = Path.Combine(NewTempDir(), "two_pages.txt");
			// 100 lines fill two pages.
			File.WriteAllText(file, string.Join("\r\n", Enumerable.Range(1, 100).Select(i => "line " + i)));

			TextPrintPreview preview = new TextPrintPreview();
			for (int run = 0; run < 2; run++)
			{
				int pages = 0;
				Modal(() => preview.ReadAndPrintDocument(file), form =>
				{
					PrintPreviewDialog dialog = form as PrintPreviewDialog;
					// page_infos stays null until the preview has laid out its pages, so the step
					// returns false and is retried.
					PreviewPageInfo[] infos = dialog == null ? null : Field<PreviewPageInfo[]>(Field<PrintPreviewControl>(dialog, "print_preview"), "page_infos");
					if (infos == null) return false;
					pages = infos.Length;
					if (run == 0)
					{
						// What the dialog's Print button does on Windows. Mono's button does nothing, and
						// its preview leaves the document with the preview's print controller.
						dialog.Document.PrintController = new StandardPrintController();
						dialog.Document.Print();
					}
					dialog.Close();
					return true;
				});
				// The second preview from the same object still pages the whole text.
				Assert.Equal(2, pages);
			}

			string pdf = null;
			// Only PDFs written since the start count. "%%EOF" means the file has been written to
			// its end.
			WaitFor(() => Directory.Exists(pdfFolder) && (pdf = Directory.GetFiles(pdfFolder, "*.pdf")
				.FirstOrDefault(f => File.GetLastWriteTime(f) >= start && File.ReadAllText(f).Contains("%%EOF"))) != null, 90);
			// "/Count 2" is the page count in the PDF page tree.
			Assert.Contains("/Count 2", File.ReadAllText(pdf));
		}

		[Fact]
		public void Printers_listTheDefaultPdfPrinter_andTheComboSelectsIt()
		{
			Assert.Equal("PDF", PrinterHelper.GetNameOf_firstAvailablePrinter());
			Assert.Equal("PDF", PrinterHelper.GetCurrentPrinter());
			ComboBox combo = new ComboBox();
			PrinterHelper.FillComboBoxWithPrinterList_andSelectGivenPrinterName(combo, "PDF");
			Assert.Equal("PDF", combo.SelectedItem);
			int count = combo.Items.Count;
			// An unknown name leaves the list unchanged and selects nothing.
			PrinterHelper.FillComboBoxWithPrinterList_andSelectGivenPrinterName(combo, "notset");
			Assert.Equal(count, combo.Items.Count);
			Assert.Equal(-1, combo.SelectedIndex);

			// A second printer, there only for this: once selected it is the current one.
			Assert.True(Process.Start("lpadmin", "-p PDF_Second -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd").WaitForExit(30000));
			try
			{
				Assert.Contains("PDF_Second", PrinterSettings.InstalledPrinters.Cast<string>());
				PrinterHelper.SelectPrinter("PDF_Second");
				Assert.Equal("PDF_Second", PrinterHelper.GetCurrentPrinter());
				PrinterHelper.SelectPrinter("PDF");
				Assert.Equal("PDF", PrinterHelper.GetCurrentPrinter());
			}
			finally
			{
				// Runs even when an assert fails, so the extra printer never outlives the test.
				Process.Start("lpadmin", "-x PDF_Second").WaitForExit(30000);
			}
		}
	}
}
