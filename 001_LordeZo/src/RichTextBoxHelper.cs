/*
 * Fills a RichTextBox with coloured message lines or plain strings while redraw and control events
 * are switched off, then switches them back on. Disable and ReEnable share one static saved event
 * mask, so each Disable must be followed by its own ReEnable before the next Disable; the fill
 * methods ensure this with try/finally. Each message's colour is set as SelectionColor before its
 * text is appended, so the appended text takes that colour.
 */
using NorbeRo;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LordeZo
{
    public static class RichTextBoxHelper
    {
        const int WM_SETREDRAW = 0x000B; // Message to suspend redrawing.
        const int WM_USER = 0x400;
        const int EM_GETEVENTMASK = (WM_USER + 59);
        const int EM_SETEVENTMASK = (WM_USER + 69);
        /// <summary>
        /// Holds the event mask in force before events were switched off, so ReEnable can restore
        /// it.
        /// </summary>
        static IntPtr eventMask = IntPtr.Zero;
        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);


        /// <summary>
        /// Clears the box and appends each message, optionally prefixed with its timestamp and ":
        /// ". Newlines go only between entries, so three messages give two "\r\n" and no trailing
        /// empty line.
        /// </summary>
        public static void FillRichTextBox_withMessageList(System.Windows.Forms.RichTextBox richTextBox, List<SCREEN_MESSAGE> messagesList, bool printDateTime, bool bAddNewLineCharsAfterEach)
        {
            try
            {
                Disable_RichTextBox_drawing(richTextBox);
                richTextBox.Text = "";

                // Setting font, color, and insert respective text.
                for (int i = 0; i < messagesList.Count; i++)
                {
                    SCREEN_MESSAGE screenMess = messagesList[i];

                    richTextBox.SelectionColor = CTextColourHelper.TextColour_to_Color(screenMess.m_textColour);
                    if (printDateTime)
                        richTextBox.AppendText(screenMess.m_dateTime.ToString() + ": ");

                    string theString = screenMess.m_message;
                    if ((bAddNewLineCharsAfterEach) && (i < messagesList.Count - 1))// only add a new line if not the last string
                    {
                        theString += "\r\n";
                    }
                    richTextBox.AppendText(theString);
                }

                // Scroll it automatically
                try
                {
                    // Scrolling to the caret at the end brings the latest message into view; any
                    // exception from it is swallowed so the fill still completes.
                    richTextBox.ScrollToCaret();
                }
                catch
                {
                }
            }
            finally
            {
                ReEnable_RichTextBox_drawing(richTextBox);
            }

        }


        /// <summary>
        /// Same as the overload above but without timestamps, and every message, including the
        /// last, ends with "\r\n".
        /// </summary>
        public static void FillRichTextBox_withMessageList(System.Windows.Forms.RichTextBox richTextBox, List<SCREEN_MESSAGE> messagesList)
        {
            try
            {
                Disable_RichTextBox_drawing(richTextBox);
                richTextBox.Text = "";

                // Setting font, color, and insert respective text.
                for (int i = 0; i < messagesList.Count; i++)
                {
                    SCREEN_MESSAGE screenMess = messagesList[i];

                    richTextBox.SelectionColor = CTextColourHelper.TextColour_to_Color(screenMess.m_textColour);
                    richTextBox.AppendText(screenMess.m_message + "\r\n");
                }

                // Scroll it automatically
                try
                {
                    richTextBox.ScrollToCaret();
                }
                catch
                {
                }
            }
            finally
            {
                ReEnable_RichTextBox_drawing(richTextBox);
            }

        }

        /// <summary>
        /// Joins all strings with "\r\n" after each and assigns the text once, so no per-line
        /// colour is applied; an empty list clears the box.
        /// </summary>
        public static void FillRichTextBoxFromStringList(List<String> strList, System.Windows.Forms.RichTextBox richTextBox1)
        {
            StringBuilder strbld = new StringBuilder();
            for (int i = 0; i < strList.Count; i++)
            {
                strbld.Append(strList[i]);
                strbld.Append("\r\n");
            }
            richTextBox1.Text = strbld.ToString();

        }

        /// <summary>
        /// Stops painting and change notifications on the box so bulk edits do not repaint or raise
        /// events at each step; must be paired with ReEnable.
        /// </summary>
        public static void Disable_RichTextBox_drawing(RichTextBox richTextBox)
        {
            // Stop redrawing:
            SendMessage(richTextBox.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
            // Stop sending of events; EM_SETEVENTMASK gives back the old mask for ReEnable.
            eventMask = SendMessage(richTextBox.Handle, EM_SETEVENTMASK,
                                   0, IntPtr.Zero);

        }

        /// <summary>
        /// Restores the saved mask before turning redraw back on, then invalidates without children
        /// so the box repaints the text that changed while drawing was off.
        /// </summary>
        public static void ReEnable_RichTextBox_drawing(RichTextBox richTextBox)
        {
            // turn on events
            SendMessage(richTextBox.Handle, EM_SETEVENTMASK, 0, eventMask);
            // turn on redrawing
            SendMessage(richTextBox.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

            // this forces a repaint, which for some reason is necessary in some cases.
            richTextBox.Invalidate(false);
        }



    }
}
