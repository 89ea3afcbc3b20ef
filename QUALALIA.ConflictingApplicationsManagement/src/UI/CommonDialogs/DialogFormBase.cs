using System.Drawing;
using System.Windows.Forms;

namespace QUALALIA.UI.CommonDialogs
{
    /// <summary>
    /// Base of the product's dialogs: a form with an OK and a Cancel button, which the derived
    /// dialog places, labels and handles.
    /// </summary>
    public class DialogFormBase : Form
    {
        protected Button btnOK;
        protected Button btnCancel;

        public DialogFormBase()
        {
            btnOK = new Button();
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(82, 23);
            btnCancel = new Button();
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(82, 23);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }
}
