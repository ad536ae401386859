using System;
using System.Runtime.InteropServices;

namespace LordeZo
{
	public enum FLASHSTATE
	{
		/// <summary>
		/// ON is 0, so a default FLASHSTATE value is ON.
		/// </summary>
		ON = 0,
		OFF = 1
	}

	public delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);

	/// <summary>
	/// The native INPUT with its union read as the keyboard member. Laid out in sequence, ki starts
	/// at 4 in a 32-bit process and at 8 in a 64-bit one; the union takes the size of its largest
	/// member, MOUSEINPUT, 8 bytes more than KEYBDINPUT, so the record is 28 or 40 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct INPUT
	{
		public uint type;

		public KEYBDINPUT ki;

		private uint mouseInputRest1;
		private uint mouseInputRest2;
	}

	/// <summary>
	/// The same native record as INPUT, as the element of SendInput's array form.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct InputKeys
	{
		public uint type;

		public KEYBDINPUT ki;

		private uint mouseInputRest1;
		private uint mouseInputRest2;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct KEYBDINPUT
	{
		public ushort wVk;
		public ushort wScan;
		public uint dwFlags;
		public uint time;
		public nuint dwExtraInfo;
	}

	/// <summary>
	/// The Win32 rectangle: Right and Bottom are the exclusive edges.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public int Width { get { return Right - Left; } }
		public int Height { get { return Bottom - Top; } }
		public System.Drawing.Size Size { get { return new System.Drawing.Size(Width, Height); } }

		public System.Drawing.Rectangle ToRectangle()
		{
			return System.Drawing.Rectangle.FromLTRB(Left, Top, Right, Bottom);
		}

		public static explicit operator System.Drawing.Rectangle(RECT r)
		{
			return r.ToRectangle();
		}

		public static explicit operator RECT(System.Drawing.Rectangle r)
		{
			return new RECT { Left = r.Left, Top = r.Top, Right = r.Right, Bottom = r.Bottom };
		}
	}

	public enum INSERT_DELETE_TYPE
	{
		insertRow = 0,
		deleteRow = 1,
		insertColumn = 2,
		deleteColumn = 3
	}
}
