#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

using QUALALIA.BaseServices;
using QUALALIA.BaseServices.LogEngine;
using QUALALIA.UI.CommonDialogs;

#endregion Using Directives

namespace QUALALIA.ConflictingApplicationsManagement
{
	/// <summary>
	/// Class to show a message window to the user 
	/// about a detected conflicting application.
	/// </summary>
	public class frmPromptConflicts : DialogFormBase
	{
		#region Types
		private delegate void ExternCloseDelegate();
		#endregion Types

		#region Fields
		private System.ComponentModel.IContainer components;
		#endregion Fields

		#region Methods
		
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used. 
		/// </summary> 
		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}

			base.Dispose ( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			//
			// Hides the OK and Cancel button, since we do not need them
			//
			this.btnOK.Size = new Size(10, 10);
			this.btnOK.Visible = false;
			
			this.btnCancel.Size = new Size(10, 10);
			this.btnCancel.Visible = false;
			
			//
			// frmPromptConflicts
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(534, 408);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmPromptConflicts";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "";
			this.TopMost = true;

			this.ResumeLayout(false);
		}
		#endregion
		#endregion Methods

		#region ("frmPromptConflicts")
		#region frmPromptConflicts()
		/// <summary>
		/// Konstruktor für das Hauptdialog...
		/// </summary>
		public frmPromptConflicts()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
		}
        #endregion
		#region ShowMessageBox(string s)
		/// <summary>
		/// Shows the main ShowMessageBox
		/// </summary>
		public void ShowMessageBox(string s)
		{
			using (Tracer tt = new Tracer())
			{
				try
				{	
                    this.Hide();
					DisplayMessages.MainForm	= this;
					DisplayMessages.MainHandle	= this;
					DisplayMessages.MainForm.BringToFront();
					
					DisplayMessages.DisplayInformationMessageWithName("frmPromptConflicts",s);
                    MessageBoxExManager.DeleteMessageBox("frmPromptConflicts");					
				}
				catch (Exception someException)
				{
					DisplayMessages.ReportError(someException);
				}
			}
		}
		#endregion
		#region ExternClose()
        /// <summary>
        /// Closes the Window prematurely
        /// (e.g. From an external class)
        /// </summary>
        public void ExternClose()
        {
            using (Tracer oTracer = new Tracer())
            {
                try
                {
                    if (this.InvokeRequired)
                    {
                        this.BeginInvoke(new ExternCloseDelegate(this.ExternClose));
                    }
                    else
                    {
                        MessageBoxExManager.DeleteMessageBox("frmPromptConflicts");
                    }
                }
                catch
                {
                }
            }
        }
		#endregion
		#endregion ("frmPromptConflicts")
	}
}
