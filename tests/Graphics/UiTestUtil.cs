using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tests;

namespace GraphicsTests
{
    static class UiTestUtil
    {
        // Runs the action while a timer answers each modal box it opens (with the button named, else
        // by closing it); returns the text of each box (Mono's MessageBoxForm keeps it in msgbox_text).
        public static List<string> WithMessageBoxesClosed(Action action, string button = null)
        {
            // The timer ticks on the UI thread inside the modal box's own message loop, so the
            // action may block on the box.
            var seen = new List<string>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                try
                {
                    // ToList takes a snapshot, since clicking or closing changes OpenForms during
                    // the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        seen.Add(f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(f) as string);
                        // '&' is the mnemonic marker in button text; with no button name nothing
                        // matches and the box is just closed.
                        Button b = f.Controls.OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == button);
                        if (b != null) b.PerformClick(); else f.Close();
                    }
                }
                catch { }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        public static Form ShowForm(params Control[] controls)
        {
            // Placed at (0,0) so form coordinates equal screen coordinates for the capture checks.
            Form form = new Form { Size = new System.Drawing.Size(400, 300), StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(0, 0) };
            form.Controls.AddRange(controls);
            // The form spans 0-400 by 0-300, so the pointer here cannot hover it and change its
            // cursor.
            Cursor.Position = new System.Drawing.Point(630, 470);      // off the form
            form.Show();
            TestUtil.WaitFor(() => form.Visible && form.IsHandleCreated);
            // A few passes of the message loop let the first paint finish.
            for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
            return form;
        }

        public static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        public static void Invoke(Control c, string method, params object[] args)
        {
            // The overload is picked from the arguments' runtime types, so every argument must be
            // non-null.
            c.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public,
                null, args.Select(a => a.GetType()).ToArray(), null).Invoke(c, args);
        }
    }
}
