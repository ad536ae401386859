using System;

// custom
using System.Windows;
using System.Windows.Forms;//https://docs.microsoft.com/en-us/dotnet/standard/parallel-programming/how-to-update-ui-from-a-background-thread
using System.Windows.Threading;

namespace NorbeRo
{
    //https://docs.microsoft.com/en-us/dotnet/standard/parallel-programming/how-to-update-ui-from-a-background-thread
    public class CrossThreadGUIupdater
    {

        private static bool m_bGUIisClosing_ignoreFutureInvokes = false;
        private static bool m_bInvokeUnProgress = false;

        private delegate void SetControlPropertyThreadSafeDelegate(System.Windows.Forms.Control control, string propertyName, object propertyValue);

        /// <summary>
        /// Sets the closing flag, then waits on a pool thread until no blocking invoke from
        /// SetControlProperty is in flight, plus one extra second. The returned task ends with
        /// that wait, so the caller can await it.
        /// </summary>
        public static async System.Threading.Tasks.Task AllFutureGUIinvokesShouldBeIgnored_andWaitForCurrentOne()
        {
            m_bGUIisClosing_ignoreFutureInvokes = true;
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Wait until an invoke is not in progress
                while (m_bInvokeUnProgress == true)
                {
                    // Polls every 10 ms. The flag is a plain static bool, not volatile, so this
                    // loop depends on the write from the UI-side call becoming visible.
                    System.Threading.Thread.Sleep(10);
                }

                // just a little extra hold until we stop (not really needed 100%, but let's keep it just in case)
                System.Threading.Thread.Sleep(1000);
            });
        }


        /// <summary>
        /// https://docs.microsoft.com/en-us/dotnet/standard/parallel-programming/how-to-update-ui-from-a-background-thread
        /// </summary>
        public static void SetControlProperty(System.Windows.Forms.Control control, string propertyName, object propertyValue)
        {
            // While an invoke is in progress, the closing check is skipped. This lets the
            // re-entrant call made through Invoke on the UI thread still set the property after
            // closing has begun.
            if (m_bInvokeUnProgress == false)
            {
                if (m_bGUIisClosing_ignoreFutureInvokes == true)
                {
                    return;
                }
            }

            try
            {
                if (control.InvokeRequired)
                {
                    // Only the marshalling path raises this flag. It is cleared after Invoke
                    // returns, or in the catch below if Invoke throws.
                    m_bInvokeUnProgress = true;

                    control.Invoke(new SetControlPropertyThreadSafeDelegate(SetControlProperty),
                        new object[] { control, propertyName, propertyValue });
                    
                    m_bInvokeUnProgress = false;
                }
                else
                {
                    // Sets the property by name through reflection. A bad name or a wrong value
                    // type throws, and the empty catch swallows that silently.
                    control.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.SetProperty, null, control, new object[] { propertyValue });
                }
            }
            catch (System.Exception)
            {
                m_bInvokeUnProgress = false;
            }
        }

        /// <summary>
        /// https://docs.microsoft.com/en-us/dotnet/standard/parallel-programming/how-to-update-ui-from-a-background-thread
        /// </summary>
        public static void UpdateGUIControlText(System.Windows.Forms.Control theControl, string theText, bool bBlock)
        {
            // Once closing has begun, this drops updates silently, both blocking and non-blocking.
            if (m_bGUIisClosing_ignoreFutureInvokes == true)
            {
                return;
            }

            if (theControl.InvokeRequired == true)
            {
                if (bBlock == true)
                {
                    theControl.Invoke(new MethodInvoker(() => theControl.Text = theText)); // a blocking version        
                }
                else
                {
                    // BeginInvoke returns at once. The lambda captures theText, so the value
                    // queued here is the one applied later.
                    theControl.BeginInvoke(new MethodInvoker(() => theControl.Text = theText)); // a non blocking version                
                }
            }
            else
            {
                theControl.Text = theText;
            }
        }
        
        /// <summary>
        /// https://docs.microsoft.com/en-us/dotnet/standard/parallel-programming/how-to-update-ui-from-a-background-thread
        /// </summary>
        public static void UpdateGUIControlenabledState(System.Windows.Forms.Control theControl, bool bEnable, bool bBlock)
        {
            if (m_bGUIisClosing_ignoreFutureInvokes == true)
            {
                return;
            }

            // Same pattern as UpdateGUIControlText: Invoke waits for the UI thread, BeginInvoke
            // does not.
            if (theControl.InvokeRequired == true)
            {
                if (bBlock == true)
                {
                    theControl.Invoke(new MethodInvoker(() => theControl.Enabled = bEnable)); // a blocking version
                }
                else
                {
                    theControl.BeginInvoke(new MethodInvoker(() => theControl.Enabled = bEnable)); // a non blocking version
                }
            }
            else
            {
                theControl.Enabled = bEnable;
            }
        }


        /// <summary>
        /// https://stackoverflow.com/questions/661561/how-do-i-update-the-gui-from-another-thread/661662
        /// </summary>
        public string getTextFromBox(System.Windows.Forms.TextBox textBox)
        {
            // Unlike the static helpers, this is an instance method and ignores the closing flag,
            // so it still blocks on Invoke during shutdown.
            if (textBox.InvokeRequired == true)
            {
                return (string)textBox.Invoke(new Func<string>(() => textBox.Text));
            }
            else
            {
                return textBox.Text;
            }
        }
    }
}
