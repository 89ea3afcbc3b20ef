/*
 * Shows a small modal information box and keeps it in a name-keyed dictionary while it is open, so
 * that DeleteMessageBox, called from any thread, can find it and close it. The dictionary is the
 * only shared state and is locked on every access; other threads touch the form only through
 * BeginInvoke.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QUALALIA.UI.CommonDialogs
{
    /// <summary>
    /// Message boxes registered by name while they are shown, so that any thread can close one by
    /// its name.
    /// </summary>
    public static class MessageBoxExManager
    {
        private static readonly Dictionary<string, Form> messageBoxes = new Dictionary<string, Form>();

        public static DialogResult Show(string name, IWin32Window owner, string text, string caption)
        {
            // The using block disposes the form once ShowDialog returns, because a modal dialog is
            // not disposed when it closes.
            using (Form box = new Form())
            {
                box.Text = caption;
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.StartPosition = FormStartPosition.CenterScreen;
                box.MaximizeBox = false;
                box.MinimizeBox = false;
                box.ShowInTaskbar = false;
                box.TopMost = true;
                box.ClientSize = new Size(400, 130);
                PictureBox icon = new PictureBox();
                icon.Image = SystemIcons.Information.ToBitmap();
                icon.SetBounds(12, 12, 32, 32);
                Label label = new Label();
                label.Text = text;
                label.SetBounds(56, 12, 332, 72);
                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(159, 95, 82, 23);
                box.Controls.AddRange(new Control[] { icon, label, ok });
                box.AcceptButton = ok;

                lock (messageBoxes)
                {
                    // A second box under the same name replaces the first one in the dictionary.
                    messageBoxes[name] = box;
                }
                try
                {
                    return box.ShowDialog(owner);
                }
                finally
                {
                    lock (messageBoxes)
                    {
                        Form shown;
                        // Removes the entry only if it is still this box, so an older box that
                        // closes does not unregister a newer one with the same name.
                        if (messageBoxes.TryGetValue(name, out shown) && shown == box)
                        {
                            messageBoxes.Remove(name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the message box shown under that name, if one is; callable from any thread.
        /// </summary>
        public static void DeleteMessageBox(string name)
        {
            Form box;
            lock (messageBoxes)
            {
                if (!messageBoxes.TryGetValue(name, out box))
                {
                    return;
                }
                messageBoxes.Remove(name);
            }
            // Without a handle there is no message loop to post to, so a box that is not yet shown
            // is only removed from the dictionary.
            if (box.IsHandleCreated)
            {
                // Posts Close to the thread that owns the box and returns without waiting for it.
                box.BeginInvoke(new MethodInvoker(box.Close));
            }
        }
    }
}
