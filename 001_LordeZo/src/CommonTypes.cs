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

	public enum INSERT_DELETE_TYPE
	{
		insertRow = 0,
		deleteRow = 1,
		insertColumn = 2,
		deleteColumn = 3
	}
}
