/*
 * Runs a four-screen setup wizard for TypeAccent, with three threads sharing plain fields. The
 * Next and Back handlers move between screens on the UI thread. A worker thread waits for the
 * confirm step, then deletes the chosen folder, copies the current directory into it, and creates
 * a desktop shortcut and an uninstaller. A second thread checks every 100 ms whether
 * TypeAccent.exe is running. The worker and scan threads only set flags, a message string and the
 * percentage; each GUItimerTick reads them to update the labels, progress bar and buttons.
 */
using LordeZo;
using NorbeRo;
using InstallerSharedSettings;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;


namespace Installer
{
	public partial class InstallerMainForm : Form
	{
		/// <summary>
		/// The worker sets this last; the timer then shows Finish and fills the bar, and the scan
		/// loop stops.
		/// </summary>
		bool m_bInstallationIsComplete = false;

		Thread m_workerThread;
		Thread m_scanProcessesThread;


		/// <summary>
		/// Set when a close or cancel is confirmed. It releases the worker's wait loop, so the
		/// worker returns without installing, and it ends the scan loop.
		/// </summary>
		bool m_bShouldAbortAndClose = false;
		/// <summary>
		/// Only Next on the confirm screen sets this; the worker thread checks it every 100 ms.
		/// </summary>
		bool m_bShouldBeginInstall = false;

		/// <summary>
		/// When true, FormClosing closes without the exit prompt, so Application.Exit in
		/// CloseDownAndExitApp does not ask again.
		/// </summary>
		bool m_bInstallIsCompleteOrCancelled = false;

		/// <summary>
		/// A one-shot request from the worker that the timer clears, so the desktop refresh runs on
		/// the UI thread.
		/// </summary>
		bool m_bShouldRefreshDesktop = false;


		/// <summary>
		/// Time-driven value that the timer advances; it does not follow actual install work.
		/// </summary>
		int m_installProgressBarPercent = 0;


		#region Install

		/// <summary>
		/// Written by the worker thread and copied into the label on every timer tick.
		/// </summary>
		string m_currentLightGreyProgressMessage = "---";
		/// <summary>
		/// Empty until Next leaves the folder screen. The worker reads it only after the install
		/// starts.
		/// </summary>
		string m_sChosenInstallPath = "";

		#endregion

		#region Check running process

		/// <summary>
		/// Limits how often the timer acts on the scan result to once a second.
		/// </summary>
		TimedAction m_checkAppAlreadyRunning_timedAction = new TimedAction( new TimeSpan( hours: 0, minutes: 0, seconds: 1 ) );

		#endregion


		#region Screens

		/// <summary>
		/// Screen indices, stepped in order by Next and Back; SetGUIcontrolsForCurrentScreen sets
		/// the controls for each one.
		/// </summary>
		const int INSTALLERSCREEN__1of4__welcomeToSetupWizard          = 0;
		const int INSTALLERSCREEN__2of4__selectInstallationFolder      = 1;
		const int INSTALLERSCREEN__3of4__confirmInstallation           = 2;
		const int INSTALLERSCREEN__4of4__installingWithProgressBar     = 3;

		int m_currInstallScreen = INSTALLERSCREEN__1of4__welcomeToSetupWizard;


		/// <summary>
		/// Makes sure the Finish changes are applied only on the first tick after completion.
		/// </summary>
		bool m_bDoneInstallCompleteGUIchanges = false;
		/// <summary>
		/// One-shot flag from the worker, set only when the copy succeeded; the timer shows and
		/// ticks the checkbox, then clears it.
		/// </summary>
		bool m_bShowThe_launchAppOnExit_checkBox = false;

		bool m_bPrevAppInstance_isCurrentlyRunning = false;
		/// <summary>
		/// Until the first scan finishes, the timer keeps Next disabled and the warning hidden.
		/// </summary>
		bool m_bBackgroundProcessesHaveBeenScannedOnceYet = false;

		#endregion

		public InstallerMainForm()
		{
			InitializeComponent();

			Icon = Properties.Resources.typeAccentIcon;

			// The same version string appears in labelSoftwareVersion and in the uninstaller's
			// displayVersion.
			this.Text = "TypeAccent   v1.0.0.9   - Installer";

			m_currentLightGreyProgressMessage = "-";
			label_lightGreyProgressMessage.Text = m_currentLightGreyProgressMessage;

			textBoxInstallPath.Text = InstallerConsts.GetInstallPath_ieUsers_AppData_Roaming_TypeAccent();
			labelSoftwareVersion.Text = "1.0.0.9";
			progressBar_installation.m_foreColor = Color.FromArgb( 153, 180, 209 );
			progressBar_installation.m_backColor = Color.White;

			// plonk progress controls in same position as the folder controls
			//
			labelPleaseWait.Location = new Point( labelFolder.Location.X, labelFolder.Location.Y );
			// The progress label and bar take the folder controls' place. The screen logic never
			// shows both sets at once.
			progressBar_installation.Location = new Point( textBoxInstallPath.Location.X, textBoxInstallPath.Location.Y );

			pictureBox_topRightLogo.BackgroundImage = Properties.Resources.TechTClogo;


			// Applies the welcome screen's state before the background threads start.
			SetGUIcontrolsForCurrentScreen();


			// close down TypeAccent if its running
			//
			try
			{
				string close_TypeAccent_cmdString = "CLOSEDOWN_TYPEACCENT";
				// Asks a window titled to match "TypeAccent" to close. Any exception is only shown
				// in a message box, and construction continues.
				WMCOPYDATAfuncs.SendWMCOPYDATAstringToWindowWithMatchingTitleName( "TypeAccent", close_TypeAccent_cmdString, 11111 );
			}
			catch( Exception ex )
			{
				MessageBox.Show( "Exception when closing TypeAccent process. " + ex.ToString() );
			}



			// kick off installation in thread
			//
			m_workerThread = new Thread( DoInstallationTasks );
			// Both threads use default settings, so they are foreground threads. Each loop ends
			// once m_bShouldAbortAndClose or completion is set.
			m_workerThread.Start();

			m_scanProcessesThread = new Thread( ScanForPreviousAppInstance );
			m_scanProcessesThread.Start();
		}


		private void GUItimerTick( object sender, EventArgs e )
		{
			#region check for already running instance
			//
			if( m_bBackgroundProcessesHaveBeenScannedOnceYet == true )
			{
				// The scan runs every 100 ms, but the warning and Next state change at most once
				// per second.
				if( m_checkAppAlreadyRunning_timedAction.IsTimeToRun_andReset() )
				{
					if( m_bPrevAppInstance_isCurrentlyRunning == true )
					{
						labelWarningMessage.Visible = true;
						labelWarningMessage.Text = "Please close existing TypeAccent\r\nbefore continuing";

						// Disables Next on whichever screen is current while TypeAccent.exe is
						// found running.
						buttonNext.Enabled = false;
					}
					else
					{
						// No instance is running, so Next is enabled again unless an install is
						// still in progress.
						labelWarningMessage.Visible = false;

						// don't let user click "next" button whilst installing
						//
						if( m_currInstallScreen == INSTALLERSCREEN__4of4__installingWithProgressBar && m_bInstallationIsComplete == false )
							buttonNext.Enabled = false;
						else
							buttonNext.Enabled = true;
					}
				}
			}
			else
			{
				labelWarningMessage.Visible = false;
				buttonNext.Enabled = false;
			}
			#endregion

			#region installation complete
			//
			label_lightGreyProgressMessage.Text = m_currentLightGreyProgressMessage;

			// Runs once when the worker reports completion: it turns Next into Finish and disables
			// Back and Cancel.
			if( m_bInstallationIsComplete == true && m_bDoneInstallCompleteGUIchanges == false )
			{
				m_bDoneInstallCompleteGUIchanges = true;

				buttonNext.Text = "Finish";
				buttonNext.Enabled = true;
				buttonCancel.Enabled = false;

				buttonBack.Enabled = false;
			}
			#endregion


			#region updates the desktop with new installed icon
			//
			if( m_bShouldRefreshDesktop == true )
			{
				// Clearing the flag first means each request causes only one refresh.
				m_bShouldRefreshDesktop = false;
				ShortcutCreator.RefreshTheDesktop();
			}
			#endregion


			#region creep progress bar
			//
			if( m_currInstallScreen == INSTALLERSCREEN__4of4__installingWithProgressBar )
			{
				// On completion the bar jumps to 100 whatever its value. At the default 100 ms
				// tick it reaches 80 after 20 ticks (+4 each) and 100 after 20 more (+1 each), so
				// it can sit at 100 before the worker finishes.
				if( m_bInstallationIsComplete )
					m_installProgressBarPercent = 100;
				else
				{
					if( m_installProgressBarPercent < 80 )
						m_installProgressBarPercent += 4;
					else
					if( m_installProgressBarPercent < 100 )
						m_installProgressBarPercent++;
				}

				// Assigns the value only when it changes.
				if( progressBar_installation.Value != m_installProgressBarPercent )
					progressBar_installation.Value = m_installProgressBarPercent;
			}
			#endregion

			#region when installation is complete, show "launch app on exit" checkbox
			//
			if( m_bShowThe_launchAppOnExit_checkBox )
			{
				// Cleared first so the checkbox is shown and checked only once, and the user can
				// then untick it.
				m_bShowThe_launchAppOnExit_checkBox = false;
				checkBox_launchAppOnExit.Visible = true;
				checkBox_launchAppOnExit.Checked = true;
			}
			#endregion
		}


		bool IsAppInstanceCurrentlyRunning()
		{
			// Checks by process name, so any running TypeAccent.exe counts.
			bool bIsRunning = ProcessHelper.IsProcessRunning( "TypeAccent.exe" );
			return bIsRunning;
		}


		void FormClosing_event( object sender, FormClosingEventArgs e )
		{
			// On a Windows shutdown the form closes with no prompt and without setting the abort
			// flag.
			if( e.CloseReason == CloseReason.WindowsShutDown )
				return;

			if( m_bInstallIsCompleteOrCancelled )
				return;


			DialogResult diag_result = MessageBox.Show( "Exit the application?", "", MessageBoxButtons.YesNo );
			if( diag_result == DialogResult.Yes )
			{
				// Yes lets the close continue and releases a worker that is still waiting. A
				// worker already past its wait loop does not check this flag again.
				m_bShouldAbortAndClose = true;
			}
			else
			if( diag_result == DialogResult.No )
			{
				e.Cancel = true;
				return;
			}
		}


		/// <summary>
		/// Runs on m_workerThread. Each stage sets the message and sleeps 1 s so it stays visible,
		/// which adds about 5 s in total. Only the copy result decides the outcome; delete,
		/// shortcut and uninstaller errors are swallowed.
		/// </summary>
		void DoInstallationTasks()
		{
			// wait for confirm button to be pressed
			//
			while( m_bShouldBeginInstall == false && m_bShouldAbortAndClose == false )
				Thread.Sleep( 100 );


			// check if user clicked "cancel"
			if( m_bShouldAbortAndClose )
				return;


			// delete previous files at target folder
			//
			m_currentLightGreyProgressMessage = "Deleting previous files";
			Thread.Sleep( 1000 );
			try
			{
				// Removes the whole existing folder, including subfolders, before the copy.
				if( System.IO.Directory.Exists( m_sChosenInstallPath ) )
					System.IO.Directory.Delete( m_sChosenInstallPath, true );
			}
			catch{}



			// copy files
			//
			bool bCopiedAllFiles = false;
			try
			{
				m_currentLightGreyProgressMessage = "Copying Files";
				Thread.Sleep( 1000 );
				bCopiedAllFiles = CopyAllTmpFiles_toInstallationPath();
			}
			catch{}


			// create shortcuts
			//
			try
			{
				m_currentLightGreyProgressMessage = "Creating desktop shortcut";
				Thread.Sleep( 1000 );
				// The shortcut points at TypeAccent.exe inside the chosen folder, whether or not
				// the copy worked.
				ShortcutCreator.CreateDesktopShortcut( m_sChosenInstallPath + @"\TypeAccent.exe", "TypeAccent" );
			}
			catch{}

			// tell installer to refresh desktop so we can see the newly created shortcut icon
			//
			m_bShouldRefreshDesktop = true;
			Thread.Sleep( 1000 );


			try
			{
				m_currentLightGreyProgressMessage = "Creating Uninstaller";
				Thread.Sleep( 1000 );

				// Registers an uninstaller whose icon and launcher paths are inside the chosen
				// folder.
				UninstallFuncs.CreateUninstaller(
					pathToICONfile: m_sChosenInstallPath + @"\quickAccentIcon.ico",
					displayVersion: "1.0.0.9",
					publisher: "Sample Software Ltd",
					uninstallerPathAndFile: m_sChosenInstallPath + @"\UninstallLauncher.exe",
					aboutInfoURL: "https://typeaccent.example",
					regKeyName: "TypeAccent"
				);
			}
			catch{}


			// A failed copy is reported instead of "Finished", and the app is not offered for launch.
			m_currentLightGreyProgressMessage = bCopiedAllFiles ? "Finished" : "Copying files failed";

			// The app is offered for launch only after a successful copy.
			m_bShowThe_launchAppOnExit_checkBox = bCopiedAllFiles;

			// Set after the message and checkbox flag, so the timer picks them up along with
			// completion.
			m_bInstallationIsComplete = true;

			Thread.Sleep( 1000 );
		}


		/// <summary>
		/// CreateDirectory also creates missing parent folders and does nothing if the folder
		/// already exists. Returns false when a file could not be copied.
		/// </summary>
		bool CopyAllTmpFiles_toInstallationPath()
		{
			// create target dir
			//
			System.IO.Directory.CreateDirectory( m_sChosenInstallPath );


			// copy all
			//
			return FileIO.CopyAllFilesInDirToDir( Directory.GetCurrentDirectory(), m_sChosenInstallPath, filesOnly: false );
		}


		/// <summary>
		/// Runs on m_scanProcessesThread. After the exit condition is seen it scans once more
		/// before stopping.
		/// </summary>
		void ScanForPreviousAppInstance()
		{
			bool bExit = false;

			while( bExit == false )
			{
				// user just clicked FINISH button
				//
				if( m_bShouldAbortAndClose || m_bInstallationIsComplete )
					bExit = true;

				// The result is written before the "scanned once" flag, so the timer never acts on
				// an unscanned value.
				m_bPrevAppInstance_isCurrentlyRunning = IsAppInstanceCurrentlyRunning();

				m_bBackgroundProcessesHaveBeenScannedOnceYet = true;

				if( bExit == false )
					Thread.Sleep( 100 );
			}
		}




		#region screens state handling

		void ShowHide_selectFolderGUIcontrols( bool bState )
		{
			labelFolder.Visible = bState;
			textBoxInstallPath.Visible = bState;
			buttonBrowseForInstallFolder.Visible = bState;

			// The path box is editable only when InstallerConsts allows another location, and the
			// Browse button needs both that setting and bState.
			textBoxInstallPath.Enabled = InstallerConsts.m_bTheInstaller_allowsBrowsingOfAlternativeInstallLocation;
			buttonBrowseForInstallFolder.Visible = bState && InstallerConsts.m_bTheInstaller_allowsBrowsingOfAlternativeInstallLocation;
		}

		void ShowHide_installationProgressBar( bool bState )
		{
			labelPleaseWait.Visible = bState;
			progressBar_installation.Visible = bState;
		}

		/// <summary>
		/// Sets the header, text lines and buttons for the current screen; the timer may later
		/// change Next's enabled state.
		/// </summary>
		void SetGUIcontrolsForCurrentScreen()
		{
			if( m_currInstallScreen == INSTALLERSCREEN__1of4__welcomeToSetupWizard )
			{
				textBox_mainTopLeftText.Text = "Welcome to the TypeAccent Setup Wizard";

				label_InstallerSubText_line1.Text = "The installer will guide you through the steps required to install TypeAccent on your computer.";
				label_InstallerSubText_line2.Text = "";

				buttonCancel.Enabled = true;
				buttonBack.Enabled = false;
				buttonNext.Enabled = true;

				ShowHide_selectFolderGUIcontrols( false );
				ShowHide_installationProgressBar( false );
			}
			//
			else
			if( m_currInstallScreen == INSTALLERSCREEN__2of4__selectInstallationFolder )
			{
				textBox_mainTopLeftText.Text = "Select Installation Folder";

				label_InstallerSubText_line1.Text = "The installer will install TypeAccent to the following folder.";
				label_InstallerSubText_line2.Text = "To install in this folder, click 'Next'. To install to a different folder, enter it below or click \"Browse\"";

				buttonCancel.Enabled = true;
				buttonBack.Enabled = true;
				buttonNext.Enabled = true;

				ShowHide_selectFolderGUIcontrols( true );
				ShowHide_installationProgressBar( false );
			}
			//
			else
			if( m_currInstallScreen == INSTALLERSCREEN__3of4__confirmInstallation )
			{
				textBox_mainTopLeftText.Text = "Confirm Installation";

				label_InstallerSubText_line1.Text = "The installer is ready to install TypeAccent on your computer";
				label_InstallerSubText_line2.Text = "Click 'Next' to start the installation";

				buttonCancel.Enabled = true;
				buttonBack.Enabled = true;
				buttonNext.Enabled = true;

				ShowHide_selectFolderGUIcontrols( false );
				ShowHide_installationProgressBar( false );
			}
			//
			else
			if( m_currInstallScreen == INSTALLERSCREEN__4of4__installingWithProgressBar )
			{
				textBox_mainTopLeftText.Text = "Installing TypeAccent";
				// Leaves the header text with no characters selected.
				textBox_mainTopLeftText.SelectionStart = 0;
				textBox_mainTopLeftText.SelectionLength = 0;

				label_InstallerSubText_line1.Text = "TypeAccent is being installed";
				label_InstallerSubText_line2.Text = "";

				buttonCancel.Enabled = true;
				buttonBack.Enabled = false;
				buttonNext.Enabled = false;

				ShowHide_selectFolderGUIcontrols( false );
				ShowHide_installationProgressBar( true );
			}
		}
		#endregion


		/// <summary>
		/// Both flags are set before Exit so FormClosing skips its prompt and both background loops
		/// end.
		/// </summary>
		void CloseDownAndExitApp()
		{
			m_bInstallIsCompleteOrCancelled = true;
			m_bShouldAbortAndClose = true;

			Application.Exit();
		}


		#region buttons

		void buttonNEXT_Click( object sender, EventArgs e )
		{
			if( m_currInstallScreen == INSTALLERSCREEN__1of4__welcomeToSetupWizard )
			{
				m_currInstallScreen = INSTALLERSCREEN__2of4__selectInstallationFolder;
			}
			else
			if( m_currInstallScreen == INSTALLERSCREEN__2of4__selectInstallationFolder )
			{
				// The path is captured here. Later screens hide the folder controls, so this value
				// is final.
				m_sChosenInstallPath = textBoxInstallPath.Text;
				m_currInstallScreen = INSTALLERSCREEN__3of4__confirmInstallation;
			}
			else
			if( m_currInstallScreen == INSTALLERSCREEN__3of4__confirmInstallation )
			{
				// Restarts the time-driven bar from zero as the worker is released.
				m_installProgressBarPercent = 0;
				m_bShouldBeginInstall = true;
				m_currInstallScreen = INSTALLERSCREEN__4of4__installingWithProgressBar;
			}
			else
			if( m_currInstallScreen == INSTALLERSCREEN__4of4__installingWithProgressBar )
			{
				// launch app
				//
				bool bLaunchAppFirst = checkBox_launchAppOnExit.Visible && checkBox_launchAppOnExit.Checked;

				// The checkbox is visible only after a successful copy, so the app is launched
				// only then, and only if the box is ticked.
				if( bLaunchAppFirst )
				{
					ProcessHelper.StartProcess( m_sChosenInstallPath + @"\TypeAccent.exe", "", false );
					Thread.Sleep( 500 );
				}

				// close installer
				//
				CloseDownAndExitApp();
			}


			SetGUIcontrolsForCurrentScreen();
		}


		void buttonBACK_Click( object sender, EventArgs e )
		{
			// Each screen goes back one step; screen 4 maps to 3, although Back is disabled there.
			if( m_currInstallScreen != INSTALLERSCREEN__1of4__welcomeToSetupWizard )
			{
				if( m_currInstallScreen == INSTALLERSCREEN__2of4__selectInstallationFolder )
				   m_currInstallScreen = INSTALLERSCREEN__1of4__welcomeToSetupWizard;
				else
				if( m_currInstallScreen == INSTALLERSCREEN__3of4__confirmInstallation )
					m_currInstallScreen = INSTALLERSCREEN__2of4__selectInstallationFolder;
				else
				if( m_currInstallScreen == INSTALLERSCREEN__4of4__installingWithProgressBar )
					m_currInstallScreen = INSTALLERSCREEN__3of4__confirmInstallation;
			}


			SetGUIcontrolsForCurrentScreen();
		}


		void buttonBROWSE_click( object sender, EventArgs e )
		{
			// The dialog opens at the current path. The chosen folder gets "TypeAccent" appended,
			// so choosing C:\Tools gives C:\Tools\TypeAccent.
			folderBrowserDialog1.SelectedPath = textBoxInstallPath.Text;

			if( DialogResult.OK == folderBrowserDialog1.ShowDialog() )
			{
			   string folderName = folderBrowserDialog1.SelectedPath;
				FileIO.AddBackslashChar_toEndOfPath_ifNotExistAlready( ref folderName );
				folderName += "TypeAccent";

				textBoxInstallPath.Text = folderName;
			}
		}

		void buttonCANCEL_Click( object sender, EventArgs e )
		{
			#region show "click close" dialog
			//
            var result = MessageBox.Show(
				"The installation is not yet complete. Are you sure you want to exit?",
                "TypeAccent",
				MessageBoxButtons.YesNo
			);

            // Yes exits through CloseDownAndExitApp; No leaves the wizard as it was.
            if( result == DialogResult.Yes )
            {
                CloseDownAndExitApp();
                return;
            }
            else
            if( result == DialogResult.No )
            {
                return;
            }
            #endregion
        }
		#endregion



    }
}
