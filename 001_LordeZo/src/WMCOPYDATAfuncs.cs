/*
 * Sends a string to another process's top-level window with WM_COPYDATA, and lets a form receive
 * such messages through the user-interface privilege filter. The sender finds the target by its
 * window title and copies the text into an unmanaged ANSI buffer. It then points a COPYDATASTRUCT
 * at that buffer in a second unmanaged block and passes the block's address as lParam to
 * SendMessage. Both blocks are freed once SendMessage returns. A receiving form calls
 * UnblockCOPYDATAfilterOnFormLoad with itself to allow the message.
 */
using System;

using System.Windows.Forms;

using System.Runtime.InteropServices;   // DllImport

namespace LordeZo
{
	// https://www.codeproject.com/articles/1129/process-control-inter-process-communications-via

	// - Cross process COPYDATA messages
	// - 20180406
	// - using https://www.codeproject.com/Articles/1129/Process-Control-Inter-process-communications-via

	public static class WMCOPYDATAfuncs
	{
		/// <summary>
		/// Passed as the action to ChangeWindowMessageFilterEx; only Allow is used here.
		/// </summary>
		public enum ChangeWindowMessageFilterExAction : uint
		{
			Reset = 0,
			Allow = 1,
			DisAllow = 2
		}
		/// <summary>
		/// Written by ChangeWindowMessageFilterEx into CHANGEFILTERSTRUCT.info to report the filter
		/// state.
		/// </summary>
		public enum MessageFilterInfo : uint
		{
			None = 0,
			AlreadyAllowed = 1,
			AlreadyDisAllowed = 2,
			AllowedHigher = 3
		}
		// https://www.codeproject.com/Articles/1129/Process-Control-Inter-process-communications-via#WM_COPYDATA
		// define struct to send data
		[StructLayout(LayoutKind.Sequential)]
		public struct COPYDATASTRUCT
		{
			public IntPtr dwData;		// can be any value
			public int cbData;			// size of lpData buffer
			public IntPtr lpData;		// pointer to buffer that contains data to be sent
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CHANGEFILTERSTRUCT
		{
			public uint size;
			public MessageFilterInfo info;
		}

		#region Constants

		public static uint WM_COPYDATA = 0x004A;
		public static IntPtr HWND_BROADCAST = new IntPtr(0xffff);
		#endregion Constants

		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);


		/// <summary>
		/// The same FindWindow entry point, with a null class name so only the window title is
		/// matched.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
		private static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);


		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool ChangeWindowMessageFilterEx(
			IntPtr hWnd, uint msg, ChangeWindowMessageFilterExAction action,
			ref CHANGEFILTERSTRUCT changeInfo);


		// need to unblock it to stop:
		// https://stackoverflow.com/questions/8187809/senderrorcode1400-when-sending-wm-copydatamessage-between-processes-when-app-r
		public static void UnblockCOPYDATAfilterOnFormLoad(Form myForm)
		{
			// need to unblock it to stop:
			// https://stackoverflow.com/questions/8187809/senderrorcode1400-when-sending-wm-copydatamessage-between-processes-when-app-r

			CHANGEFILTERSTRUCT changeFilter = new CHANGEFILTERSTRUCT();	
			// ChangeWindowMessageFilterEx expects size to hold the structure's byte count, 8 here
			// from two 4-byte fields.
			changeFilter.size = (uint)Marshal.SizeOf(changeFilter);
			changeFilter.info = MessageFilterInfo.None;

			if (!ChangeWindowMessageFilterEx(myForm.Handle, WM_COPYDATA, ChangeWindowMessageFilterExAction.Allow, ref changeFilter))
			{
				int error = Marshal.GetLastWin32Error();
				MessageBox.Show(string.Format("Failed to unblock WMCOPYDATA filter: {0}", error));
			}
		}

		/// <summary>
		/// Returns false only when no window has that title; once a window is found it returns
		/// true, even when an exception is caught and shown.
		/// </summary>
		public static bool SendWMCOPYDATAstringToWindowWithMatchingTitleName(string formName, string message, int messageID)
		{

			IntPtr OtherAppWindowHandle = FindWindowByCaption(IntPtr.Zero, formName); // https://msdn.microsoft.com/en-us/library/windows/desktop/ms633499(v=vs.85).aspx

			if (OtherAppWindowHandle == IntPtr.Zero)
				return false;

			IntPtr COPYDATASTRUCTptr = IntPtr.Zero;
			IntPtr messageDataPtr = IntPtr.Zero;
			try
			{
				WMCOPYDATAfuncs.COPYDATASTRUCT copyData = new WMCOPYDATAfuncs.COPYDATASTRUCT();
				copyData.dwData = new IntPtr(messageID);
				// Counts the ANSI bytes StringToHGlobalAnsi writes, which a multibyte code page makes
				// more than the characters, and the terminating zero, e.g. "abc" gives 4.
				copyData.cbData = System.Text.Encoding.Default.GetByteCount(message) + 1;
				copyData.lpData = Marshal.StringToHGlobalAnsi(message);
				// Kept apart from copyData so the finally block can free it even if a later step
				// throws.
				messageDataPtr = copyData.lpData;
				COPYDATASTRUCTptr = Marshal.AllocCoTaskMem(
					Marshal.SizeOf(copyData));
				Marshal.StructureToPtr(copyData, COPYDATASTRUCTptr, false);

				uint WM_COPYDATA = 0x004A;
				// SendMessage waits for the target window to handle the message, so both buffers
				// stay valid while it reads them and can be freed right after.
				IntPtr result = WMCOPYDATAfuncs.SendMessage(OtherAppWindowHandle, WM_COPYDATA, IntPtr.Zero, COPYDATASTRUCTptr);
			}
			catch (Exception ex)
			{
				MessageBox.Show("error sending WM_COPYDATA message: " + ex.ToString());
			}
			finally
			{
				// Each block goes back to the allocator it came from: CoTaskMem for the structure,
				// HGlobal for the string.
				if (COPYDATASTRUCTptr != IntPtr.Zero)
					Marshal.FreeCoTaskMem(COPYDATASTRUCTptr);
				if (messageDataPtr != IntPtr.Zero)
					Marshal.FreeHGlobal(messageDataPtr);
			}
			
			return true;
		}
	}
}
