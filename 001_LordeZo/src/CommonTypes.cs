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

	[StructLayout(LayoutKind.Explicit, Size = 28)]
	public struct INPUT
	{
		[FieldOffset(0)]
		public uint type;

		[FieldOffset(4)]
		public KEYBDINPUT ki;
	}

	/// <summary>
	/// The same native record as INPUT, as the element of SendInput's array form.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 28)]
	public struct InputKeys
	{
		[FieldOffset(0)]
		public uint type;

		[FieldOffset(4)]
		public KEYBDINPUT ki;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct KEYBDINPUT
	{
		public ushort wVk;
		public ushort wScan;
		public uint dwFlags;
		public uint time;
		public uint dwExtraInfo;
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
