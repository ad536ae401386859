/*
 * A Form whose methods pass their work to its UI thread when called from another thread.
 */
using System;
using System.Windows.Forms;

namespace NorbeRo
{
    public class TestForm : Form
    {
        private void SetVisibleByNewAction()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.SetVisibleByNewAction));
                return;
            }
            this.Visible = true;
        }

        public void GUImessageBox()
        {
            // Called on the UI thread this does nothing; called from another thread, the box is
            // queued without waiting.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.Action(() => MessageBox.Show("blablabla")));
            }
        }
    }
}
