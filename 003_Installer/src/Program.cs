using System;
using System.Windows.Forms;


namespace Installer
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault( false );
			// The form's constructor starts both background threads before this message loop runs.
			Application.Run( new InstallerMainForm() );
		}
	}
}
