// Stand-in for the TypeAccent program that the installer installs and launches on Finish; the
// app itself is not part of this code base (005 holds one of its classes). It opens an empty
// window titled TypeAccent.
using System;
using System.Windows.Forms;

namespace TypeAccentApp
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new Form { Text = "TypeAccent" });
		}
	}
}
