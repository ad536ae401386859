using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using LordeZo;
using Microsoft.Win32;
using NorbeRo;
using Xunit;
using static Tests.TestUtil;

namespace Tests.Devices
{
	public class OsTests
	{
		[Fact]
		public void RunEntry_isAddedQuoted_keptByName_thenRemoved()
		{
			const string Run = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
			// Made first so OpenSubKey below finds the key and GetValue has a key to read.
			Registry.CurrentUser.CreateSubKey(Run).Close();
			// A fresh name each run, so a value left by an earlier run cannot answer for this one.
			string name = "DevicesTest_" + Guid.NewGuid().ToString("N");
			Func<object> value = () => { using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Run)) return key.GetValue(name); };

			RegistryFuncs.AddOrRemove_appStartupSettings_ifNotAlreadyDone(true, name, "/opt/App/App.exe");
			Assert.Equal("\"/opt/App/App.exe\"", value());
			// A second add under the same name with another path leaves the first value: entries
			// are kept by name, not overwritten.
			RegistryFuncs.AddOrRemove_appStartupSettings_ifNotAlreadyDone(true, name, "/elsewhere/App.exe");
			Assert.Equal("\"/opt/App/App.exe\"", value());
			RegistryFuncs.AddOrRemove_appStartupSettings_ifNotAlreadyDone(false, name, "/opt/App/App.exe");
			Assert.Null(value());
		}

		// Runs the action, answering each message box it brings up with the next of the given
		// buttons (a box without that button gets its first), and gives the buttons pressed.
		static List<string> AnsweringMessageBoxes(Action action, params string[] buttons)
		{
			// Once the queue is empty, each further box is answered with its first button.
			var left = new Queue<string>(buttons);
			var pressed = new List<string>();
			// A box whose click has not yet closed it is still open at the next tick; remembering
			// it stops a second answer.
			Form last = null;
			// A WinForms timer ticks on this thread's message loop, so it fires while the action
			// sits in a message box's modal loop.
			var timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f != last);
				if (box == null) return;
				last = box;
				string wanted = left.Count > 0 ? left.Dequeue() : "";
				List<Button> choices = box.Controls.OfType<Button>().ToList();
				Button button = choices.FirstOrDefault(b => b.Text.Replace("&", "") == wanted) ?? choices[0];
				pressed.Add(button.Text.Replace("&", ""));
				button.PerformClick();
			};
			timer.Start();
			// Disposed even when the action throws, so no later test has its boxes clicked.
			try { action(); }
			finally { timer.Dispose(); }
			return pressed;
		}

		[Fact]
		public void ComPortEntries_areListed_andThoseWithNoPresentPortDeleted()
		{
			const string Ports = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Ports";
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Ports))
			{
				// Only the two COMn names should be listed; the others are there to be left alone.
				foreach (string name in new[] { "COM1:", "COM7:", "HI_SIM1023", "LPT1:" })
					key.SetValue(name, "9600,n,8,1");
			}
			Assert.True(COMportsInRegistry.GetAllCOMportNames_includingNonPresentOnes(out List<string> comPorts));
			Assert.Equal(new[] { "COM1:", "COM7:" }, comPorts.OrderBy(n => n));

			// Mono names no port COMn, so both are absent: asked, then told how many went.
			Assert.Equal(new[] { "Yes", "OK" }, AnsweringMessageBoxes(() => COMportsInRegistry.DeleteAllNonPresentCOMports(true), "Yes", "OK"));
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Ports))
				Assert.Equal(new[] { "HI_SIM1023", "LPT1:" }, key.GetValueNames().OrderBy(n => n));
		}

		[Fact]
		public void Keyboard_pressesAndReleasesByName_stickyModifiers_toTheSystemOrOneWindow()
		{
			string log = Path.Combine(NewTempDir(), "keys.log");
			Environment.SetEnvironmentVariable("WINSTUB_KEYLOG", log);
			var keyboard = new KeyboardModel();
			keyboard.PressAndRelease("LSHIFT");
			keyboard.PressAndRelease("KEY_A");
			keyboard.PressAndRelease("NO_SUCH_KEY");
			// The expected log shows CONTROL (17) going down before C (67) and up after it.
			keyboard.PressAndHold("CONTROL");       // held for the next key only
			keyboard.PressAndRelease("KEY_C");
			// These are static, so they are put back in finally or later tests would send keys to
			// that window.
			KeyboardModel.m_bSendToSpecificWindow = true;
			KeyboardModel.m_handleToDestWindow = new IntPtr(4660);
			try
			{
				keyboard.PressAndRelease("RETURN");
			}
			finally
			{
				KeyboardModel.m_bSendToSpecificWindow = false;
				KeyboardModel.m_handleToDestWindow = IntPtr.Zero;
			}
			// The array form of SendInput, and keybd_event.
			var keys = new[] { new InputKeys { type = 1, ki = new KEYBDINPUT { wVk = 88 } } };
			Assert.Equal(1u, NativeWin32.SendInput(1, keys, System.Runtime.InteropServices.Marshal.SizeOf(typeof(InputKeys))));
			NativeWin32.Keybd_Event(66, 0, 0, 0);
			NativeWin32.Keybd_Event(66, 0, (int)NativeWin32.KEYEVENTF_KEYUP, 0);
			// LSHIFT, A, CONTROL, C and RETURN appear as 160, 65, 17, 67 and 13; NO_SUCH_KEY logs
			// nothing.
			Assert.Equal(new[] { "down 160", "up 160", "down 65", "up 65", "down 17", "down 67", "up 67", "up 17",
				"down 13 window 4660", "up 13 window 4660", "down 88", "down 66", "up 66" }, File.ReadAllLines(log));
		}

		[Fact]
		public void WindowHelpers_seeNoOtherWindow_andGiveTheLocalAppDataFolder()
		{
			Assert.Equal(IntPtr.Zero, NativeWin32.GetForegroundWindow());
			Assert.False(NativeWin32.IsActiveWindowFullscreen());
			Assert.Equal(0, NativeWin32.GetWindowProcessID(IntPtr.Zero));
			// 13 asks for a low-level keyboard hook; a zero handle means none was set.
			Assert.Equal(IntPtr.Zero, NativeWin32.SetWindowsHookEx(13, (code, w, l) => 0, IntPtr.Zero, 0));
			Assert.False(WindowHelper.CloseAppWithMatchingMainFormTitleName("Some App"));
			Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), NativeWin32.GetAppDataLocalFolder());
		}

		[Fact]
		public void Speech_reportsACommandOnce_andNotOtherWords_norWithoutAnInput()
		{
			var commands = new List<string> { "open", "close" };
			// With no input named, SetInputToDefaultAudioDevice throws and the recognizer must
			// report itself not working.
			Environment.SetEnvironmentVariable("SPEECH_STANDIN_INPUT", null);
			var deaf = new SpeechRecognizer();
			deaf.BeginSpeechRecognition(ref commands);
			Assert.False(deaf.m_bSpeechRecognitionWorking);

			string source = Path.Combine(NewTempDir(), "microphone.txt");
			File.WriteAllText(source, "");
			Environment.SetEnvironmentVariable("SPEECH_STANDIN_INPUT", source);
			var recognizer = new SpeechRecognizer();
			recognizer.BeginSpeechRecognition(ref commands);
			Assert.True(recognizer.m_bSpeechRecognitionWorking);

			// Mono lets the stand-in go on reading only if every writer in this process shares it.
			Action<string> say = words =>
			{
				using (var writer = new StreamWriter(new FileStream(source, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
					writer.Write(words);
			};
			string phrase = null;
			say("x\nhello\n");
			// Gives the reading thread time to hear "x" and "hello", so the false that follows
			// shows they were rejected.
			Thread.Sleep(1000);
			Assert.False(recognizer.GetLastPhraseRecognised_forApp_andReset(out phrase));
			say("open\n");
			SerialTests.WaitToTake(() => recognizer.GetLastPhraseRecognised_forApp_andReset(out phrase));
			Assert.Equal("open", phrase);
			// Taking the phrase resets it, so the same "open" is not given twice.
			Assert.False(recognizer.GetLastPhraseRecognised_forApp_andReset(out phrase));
		}

		[Fact]
		public void AppLogger_writesTheRtfFile_andFillsTheLogBox_fromAnyThread()
		{
			Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;
			string desktop = NewTempDir();
			// The logger's folder goes under the desktop, which this test points at a fresh
			// folder.
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
			AppLogger logger = AppLogger.Instance;
			logger.InitLogger("MyApp logs");
			using (var form = new Form())
			{
				var box = new LogBox { Height = 200 };
				form.Controls.Add(box);
				form.Show();
				logger.GiveReferenceToScreenLogBox(box);
				logger.AddToLogAndScreenMessages("on the GUI thread", TextColour.blue);
				var worker = new Thread(() => logger.AddToLogAndScreenMessages("from a worker", TextColour.red));
				worker.Start();
				WaitFor(() => box.Text.Contains("from a worker"));
				Assert.Contains("on the GUI thread", box.Text);
			}
			using (var rtf = new RichTextBox())
			{
				rtf.Rtf = File.ReadAllText(Directory.GetFiles(Path.Combine(desktop, "MyApp logs"), "*.rtf").Single());
				// "Started logger" comes from InitLogger; blank lines are dropped before
				// comparing.
				Assert.Equal(new[] { "Started logger", "on the GUI thread", "from a worker" }, rtf.Lines.Where(l => l != ""));
			}
		}

		[Fact]
		public void CrossThreadUpdater_setsControlsFromAWorker_andDelegateTestClassCallsItsDelegate()
		{
			using (var form = new Form())
			{
				var box = new TextBox();
				form.Controls.Add(box);
				form.Show();
				string readBack = null;
				var worker = new Thread(() =>
				{
					CrossThreadGUIupdater.UpdateGUIControlText(box, "from worker", true);
					CrossThreadGUIupdater.UpdateGUIControlenabledState(box, false, false);
					CrossThreadGUIupdater.SetControlProperty(form, "Text", "title");
					readBack = new CrossThreadGUIupdater().getTextFromBox(box);
				});
				worker.Start();
				// The disabled box shows the worker's last GUI call has run on the GUI thread.
				WaitFor(() => !worker.IsAlive && !box.Enabled);
				Assert.Equal("from worker", readBack);
				Assert.Equal("title", form.Text);
			}
			// 7 holds only if GiveDelegateResult passes arguments that add up to 7.
			Assert.Equal(7, new DelegateTestClass { myDelegate = (a, b) => a + b }.GiveDelegateResult());
		}

		/// <summary>
		/// Builds an exe whose Main only calls the given method, which must be static and take no
		/// arguments, since nothing is pushed.
		/// </summary>
		static string ProgramCalling(MethodInfo call)
		{
			string dir = NewTempDir();
			// Save access needs the .NET Framework or Mono runtime.
			AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("StartupApp"), AssemblyBuilderAccess.Save, dir);
			TypeBuilder type = assembly.DefineDynamicModule("StartupApp", "StartupApp.exe").DefineType("Program");
			MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
			main.GetILGenerator().Emit(OpCodes.Call, call);
			main.GetILGenerator().Emit(OpCodes.Ret);
			type.CreateType();
			assembly.SetEntryPoint(main);
			assembly.Save("StartupApp.exe");
			return Path.Combine(dir, "StartupApp.exe");
		}

		[Fact]
		public void Shortcuts_createRenameDelete_onTheDesktopAndInStartup_andUninstallEntry_isReadThenDeleted()
		{
			string desktop = NewTempDir();
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
			string target = Path.Combine(NewTempDir(), "Tool.exe");
			ShortcutCreator.CreateDesktopShortcut(target, "My Tool");      // made as Tool.lnk, then renamed
			Assert.Equal(new[] { "My Tool.lnk" }, Directory.GetFiles(desktop).Select(Path.GetFileName));
			Assert.Contains("TargetPath=" + target, File.ReadAllText(Path.Combine(desktop, "My Tool.lnk")));
			ShortcutCreator.DeleteDesktopShortcut("My Tool.lnk");
			Assert.Empty(Directory.GetFiles(desktop));

			// The startup shortcut points at the running program: here a small one made to call it.
			// Mono's Startup folder is "", so the shortcut goes where the code then puts it.
			string app = ProgramCalling(typeof(ShortcutCreator).GetMethod("CreateStartupShortcut"));
			string startupShortcut = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + Path.DirectorySeparatorChar + "StartupApp.lnk";
			AppDomain domain = AppDomain.CreateDomain("StartupApp", null, AppDomain.CurrentDomain.SetupInformation);
			// Run in its own domain so that StartupApp.exe is the entry assembly the shortcut is
			// made for.
			domain.ExecuteAssembly(app);
			AppDomain.Unload(domain);
			Assert.Contains("TargetPath=" + app, File.ReadAllText(startupShortcut));
			// The shortcut is found by the program's file name; deleting it leaves no
			// StartupApp.lnk.
			ShortcutCreator.DeleteStartupShortcut("StartupApp.exe");
			Assert.False(File.Exists(startupShortcut));

			const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
			// The parent key is made so that CreateUninstaller has a key to add under.
			Registry.LocalMachine.CreateSubKey(Uninstall).Close();
			UninstallFuncs.CreateUninstaller("/opt/Tool/tool.ico", "1.2", "Pub", "/opt/Tool/Uninstall.exe", "http://127.0.0.1/", "DevicesTestTool");
			Assert.True(UninstallFuncs.GetAppInstalledPath_fromUninstallKeyEntry("DevicesTestTool", out string folder, false));
			// The icon and the uninstaller given above both sit in /opt/Tool.
			Assert.Equal("/opt/Tool", folder);
			UninstallFuncs.DeleteUninstallRegistryEntries("DevicesTestTool");
			Assert.False(UninstallFuncs.GetAppInstalledPath_fromUninstallKeyEntry("DevicesTestTool", out folder, false));
			// The whole subkey goes, not only the values read above.
			Assert.Null(Registry.LocalMachine.OpenSubKey(Uninstall + @"\DevicesTestTool"));
		}
	}
}
