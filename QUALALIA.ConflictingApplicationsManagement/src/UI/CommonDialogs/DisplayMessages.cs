using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace QUALALIA.UI.CommonDialogs
{
    /// <summary>
    /// Shows the product's messages over the dialog that is set as the main form.
    /// </summary>
    public static class DisplayMessages
    {
        public static IWin32Window MainHandle { get; set; }

        public static Form MainForm { get; set; }

        private static string Caption
        {
            get { return (MainForm == null) ? String.Empty : MainForm.Text; }
        }

        public static void DisplayWarningMessage(string text)
        {
            MessageBox.Show(MainHandle, text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shows an information message under a name, so that another thread can close it through
        /// MessageBoxExManager.DeleteMessageBox. Returns when the message is closed.
        /// </summary>
        public static void DisplayInformationMessageWithName(string name, string text)
        {
            MessageBoxExManager.Show(name, MainHandle, text, Caption);
        }

        public static void ReportError(Exception exception)
        {
            Trace.TraceError(exception.ToString());
            MessageBox.Show(MainHandle, exception.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
