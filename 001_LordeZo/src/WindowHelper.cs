using System;

using System.Runtime.InteropServices;   // DllImport

namespace LordeZo
{
	// Helper class containing User32 API functions
	public class WindowHelper
	{
		//https://stackoverflow.com/questions/356032/set-focus-on-another-applications-window

		#region Constants

		private const uint WM_CLOSE = 0x10;   // https://msdn.microsoft.com/en-us/library/windows/desktop/ms632617(v=vs.85).aspx

		#endregion Constants


		[DllImport("user32.dll", SetLastError = true)]
		static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Same FindWindow entry point, but the class name is passed as IntPtr.Zero, so the match
		/// is on caption alone.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
		private static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

		// https://stackoverflow.com/questions/3740755/find-and-focus-switch-to-another-running-application/3878637#3878637
		public static bool CloseAppWithMatchingMainFormTitleName(string formName)
		{
			// https://msdn.microsoft.com/en-us/library/windows/desktop/ms633499(v=vs.85).aspx  FindWindow function
			// Retrieves a handle to the top-level window whose class name and window name match the specified strings. 
			//	This function does not search child windows. This function does not perform a case-sensitive search.To search child
			//	windows, beginning with a specified child window, use the FindWindowEx function.


			IntPtr handle = FindWindowByCaption(IntPtr.Zero, formName); // https://msdn.microsoft.com/en-us/library/windows/desktop/ms633499(v=vs.85).aspx

			// Zero means no top-level window has that title.
			if (handle == IntPtr.Zero)
				return false;

			const uint WM_CLOSE = 0x0010;
			// SendMessage waits until the target has handled WM_CLOSE. Its result is ignored, so
			// true only means a window was found, not that it closed.
			SendMessage(handle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);

			return true;
		}
	} // END Class()
} // END Namespace
