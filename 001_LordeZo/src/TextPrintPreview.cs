using System;

using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;

using System.IO;		// for FileStream

using NorbeRo;  // FileIO - GetSeperateFileAndPathFromFullPath



namespace LordeZo
{
	//https://msdn.microsoft.com/en-us/library/a3a293ec.aspx
	public class TextPrintPreview
	{
		// =============
		PrintPreviewDialog printPreviewDialog1 = new PrintPreviewDialog();
		PrintDocument printDocument1 = new PrintDocument();

		

		// =============

		Font m_standardFont = new Font("Roboto", (float)8.75, FontStyle.Regular, GraphicsUnit.Point);


		/// <summary>
		/// documentContents keeps the full text; stringToPrint is the unprinted remainder, consumed
		/// page by page.
		/// </summary>
		string documentContents;
		string stringToPrint;

		// can only call this once per singleton class instance, else program crashes (attempts to add anohter instance of the same function??)
		bool m_bPrintPageEventHandlerAdded = false;


		private void printDocument1_PrintPage(System.Object sender,
			System.Drawing.Printing.PrintPageEventArgs e)
		{
			// MeasureString uses the same font, bounds and format as DrawString, so Substring cuts
			// right after the drawn text.
			int charactersOnPage = 0;
			int linesPerPage = 0;


			// Sets the value of charactersOnPage to the number of characters 
			// of stringToPrint that will fit within the bounds of the page.
			e.Graphics.MeasureString(stringToPrint, m_standardFont, e.MarginBounds.Size,
				StringFormat.GenericTypographic,
				out charactersOnPage, out linesPerPage);

			// Draws the string within the bounds of the page
			e.Graphics.DrawString(stringToPrint, m_standardFont, Brushes.Black,
				e.MarginBounds, StringFormat.GenericTypographic);

			// Remove the portion of the string that has been printed.
			stringToPrint = stringToPrint.Substring(charactersOnPage);

			// Check to see if more pages are to be printed.
			e.HasMorePages = (stringToPrint.Length > 0);

			// If there are no more pages, reset the string to be printed. - otherwise second time a crash 
			if (e.HasMorePages == false)
			{
				// Preview renders every page, and printing from the preview runs the document
				// again; restoring the text lets that run start from the top.
				stringToPrint = documentContents;
			}
		}

		private void ReadDocument(string docName, string docPath)	// e.g.  pathAndFileInfo.txt  and  ./data/text/data
		{
			// Load the Text
			printDocument1.DocumentName = docName;

			// Path and name are joined with a backslash; FileMode.Open throws if the file is
			// missing.
			using (FileStream fs = new FileStream(docPath + "\\" + docName, FileMode.Open))
			{
				using (StreamReader sr = new StreamReader(fs))
				{
					documentContents = sr.ReadToEnd();
				}
			}

			stringToPrint = documentContents;		// used in event handler printDocument1_PrintPage
		}

		// ==============
		public void ReadAndPrintDocument(string pathAndFile)
		{
			// split it into docName and docPath, at the last / or \
			string docPath = "";
			string docName = "";
			FileIO.GetSeperateFileAndPathFromFullPath(pathAndFile, ref docPath, ref docName);
		

			ReadDocument(docName, docPath);

			// Subscribing twice would call the handler twice per page, each call consuming a page
			// of text.
			if (m_bPrintPageEventHandlerAdded == false)
			{
				m_bPrintPageEventHandlerAdded = true;
				printDocument1.PrintPage += new PrintPageEventHandler(printDocument1_PrintPage);
			}


			// - v common print preview code
			printPreviewDialog1.Document = printDocument1;
			// Modal; returns when the dialog closes.
			printPreviewDialog1.ShowDialog();
		}
	}
}
