/*
 * Dialog that lists the unhandled live conflicts and lets the user choose which ones to resolve.
 * The constructor fills the texts from ConflictManagementStrings, stacks the controls using
 * spacing derived from the back button's height, fits the form around them and fills the checked
 * list. FillProductsListBox keeps allConfAppl aligned with the sorted list rows. btnOK_Click uses
 * that list to resolve each checked parent application and to set each unchecked one to Alive.
 * Each button hides the form with its own DialogResult, and ExternClose does the same from any
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using QUALALIA.BaseServices.Data;
using QUALALIA.BaseServices.DataAccessor;
using QUALALIA.BaseServices.LogEngine;
using QUALALIA.ConflictingApplicationsManagement;
using QUALALIA.UI.CommonDialogs;

namespace QUALALIA.ConflictingApplicationsManagement
{
    public class frmManageConflicts : DialogFormBase
    {
        private int distance;
        private int distanceHalf;
        /// <summary>
        /// Height of the title bar and frame, added back when the form is resized around its
        /// controls.
        /// </summary>
        private int myBorder;
        private IContainer components;
        private Label lblInfo1;
        private CheckedListBox checkedListBoxProducts;
        private Label lblInfo3;
        private Label lblInfo4;
        private Button btnBack;
        private Button btnHelp;
        /// <summary>
        /// Parent application names, indexed like the rows of checkedListBoxProducts; filled only
        /// by FillProductsListBox and read by btnOK_Click.
        /// </summary>
        private List<string> allConfAppl = new List<string>();

        public frmManageConflicts(bool enableBtnBack)
        {
            InitializeComponent();
            // With the designer's 23-pixel back button, distance is 24 and distanceHalf is 12.
            // That matches the designer's 24-pixel margins and the list top at 24 + 45 + 12 = 81.
            distance = btnBack.Size.Height + 1;
            distanceHalf = distance / 2;
            myBorder = Size.Height - ClientSize.Height;

            // Points DisplayMessages at this form before any handler can report an error or show a
            // warning.
            DisplayMessages.MainHandle = this;
            DisplayMessages.MainForm = this;

            Text = ConflictManagementStrings.HardcodedTitle + " " + ConflictManagementStrings.ManageConflictsTitle;
            btnBack.Text = ConflictManagementStrings.ButtonBack;
            btnBack.Enabled = enableBtnBack;
            btnOK.Text = ConflictManagementStrings.ButtonSelected;
            btnHelp.Text = ConflictManagementStrings.StringHelp;
            btnCancel.Text = ConflictManagementStrings.ButtonCancel;
            lblInfo1.Text = ConflictManagementStrings.ManageConflictsLbl1;
            lblInfo3.Text = ConflictManagementStrings.ManageConflictsLbl3;
            lblInfo4.Text = ConflictManagementStrings.ManageConflictsLbl4;

            // calculate Sizes
            lblInfo1.Size = new Size(ClientSize.Width - 2 * distance, lblInfo1.Size.Height);
            checkedListBoxProducts.Size = new Size(ClientSize.Width - 2 * distance, checkedListBoxProducts.Size.Height);
            lblInfo3.Size = new Size(ClientSize.Width - 2 * distance, lblInfo3.Size.Height);
            lblInfo4.Size = new Size(ClientSize.Width - 2 * distance, lblInfo4.Size.Height);

            // calculate locations
            lblInfo1.Location = new Point(distance, distance);
            // Each control starts distanceHalf below the bottom of the one above it, so the label
            // heights from the designer set the vertical layout.
            checkedListBoxProducts.Location = new Point(distance, lblInfo1.Bottom + distanceHalf);
            lblInfo3.Location = new Point(distance, checkedListBoxProducts.Bottom + distanceHalf);
            lblInfo4.Location = new Point(distance, lblInfo3.Bottom + distanceHalf);

            // The buttons share one row, placed right to left: Help against the right margin, then
            // Cancel, OK and Back, each distanceHalf further left.
            btnHelp.Top = lblInfo4.Bottom + distance;
            btnHelp.Left = ClientSize.Width - distance - btnHelp.Size.Width;

            btnCancel.Top = btnHelp.Top;
            btnCancel.Left = btnHelp.Left - distanceHalf - btnCancel.Width;

            btnOK.Top = btnHelp.Top;
            btnOK.Left = btnCancel.Left - distanceHalf - btnOK.Width;

            btnBack.Top = btnHelp.Top;
            btnBack.Left = btnOK.Left - distanceHalf - btnBack.Width;

            //resize the form
            Size = new Size(Size.Width, btnHelp.Bottom + distance + myBorder);

            // Fill the products
            FillProductsListBox();
        }

        /// <summary>
        /// Adds one row, labelled with the parent and sub-application names, for each parent
        /// application with a NotHandle entry. A parent with several NotHandle entries appears
        /// once, from its first. Entries with other statuses are neither shown nor block a later
        /// one with the same parent. For example, the entries (A, Alive), (A, NotHandle), (A,
        /// NotHandle) give one row, taken from the second entry.
        /// </summary>
        private void FillProductsListBox()
        {
            checkedListBoxProducts.Items.Clear();
            string tmp;
            List<ConflictingApplication> caList = ConflictingApplicationsManagement.ConAppManagement.LiveConflicts;
            List<string> conKey = new List<string>(); // to meintein the key

            int countConflict = caList.Count;
            for (int i = 0; i < countConflict; i++)
            {
                checkedListBoxProducts.Sorted = true;
                if (!conKey.Contains(caList[i].ParentAppName) && caList[i].AppStatus == ApplicationStatus.NotHandle)
                {
                    conKey.Add(caList[i].ParentAppName); // meintein key
                    tmp = caList[i].ParentAppName + " " + caList[i].SubAppName;
                    checkedListBoxProducts.Items.Add(tmp);
                    // btnOK_Click looks names up here by list box index, so each name goes where
                    // the sorted list box put its text.
                    allConfAppl.Insert(checkedListBoxProducts.Items.IndexOf(tmp), caList[i].ParentAppName);
                }
            }

            // checked all Items default
            for (int i = 0; i <= checkedListBoxProducts.Items.Count - 1; i++)
            {
                // Every row starts checked, so pressing OK without changes resolves every listed
                // conflict.
                this.checkedListBoxProducts.SetItemChecked(i, true);
            }
        }

        #region Eventhandlers

        /// <summary>
        /// Handling click of back
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            // Every handler creates a Tracer and disposes it in finally, on both the success and
            // the error path.
            Tracer tracer = new Tracer();
            try
            {
                // Abort lets the caller tell Back apart from Cancel and OK.
                DialogResult = DialogResult.Abort;
                Hide();
            }
            catch (Exception ex)
            {
                DisplayMessages.ReportError(ex);
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Handling click on the OK button
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Tracer tracer = new Tracer();
            try
            {
                // Row i maps to allConfAppl[i]. A checked row goes to ResolveOneConflict, and a
                // warning names the parent if that call returns false; an unchecked row is set to
                // Alive.
                for (int i = 0; i <= checkedListBoxProducts.Items.Count - 1; i++)
                {
                    if (checkedListBoxProducts.GetItemChecked(i))
                    {
                        if (!ConflictingApplicationsManagement.ConAppManagement.ResolveOneConflict(this.allConfAppl[i]))
                        {
                            //Display Error Message if solvation was not succesful
                            DisplayMessages.DisplayWarningMessage(
                                    String.Format(ConflictManagementStrings.ConflictNotSolved2, this.allConfAppl[i]));
                        }
                    }
                    else
                    {
                        ConflictingApplicationsManagement.ConAppManagement.SetConflictStatus(this.allConfAppl[i], ApplicationStatus.Alive);
                    }
                }
                // OK is set only after every row is processed. If an exception occurs part way, it
                // is reported and the dialog stays open, while rows already handled keep their new
                // state.
                DialogResult = DialogResult.OK;
                Hide();
            }
            catch (Exception ex)
            {
                DisplayMessages.ReportError(ex);
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Handling click on the cancel button
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Tracer tracer = new Tracer();
            try
            {
                DialogResult = DialogResult.Cancel;
                Hide();
            }
            catch (Exception ex)
            {
                DisplayMessages.ReportError(ex);
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Handling click on the help button
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Tracer tracer = new Tracer();

            try
            {
                // The Help button and the form's HelpRequested event open the same topic.
                Help.ShowHelp(this, DataStore.HelpfileMobileConnect, HelpNavigator.Topic, ConfAppHelpTopics.ResolveConflicts);
            }
            catch (Exception ex)
            {
                DisplayMessages.ReportError(ex);
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// The eventhandler handles HelpRequested
        /// </summary>
        private void frmManageConflicts_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Tracer tracer = new Tracer();

            try
            {
                Help.ShowHelp(this, DataStore.HelpfileMobileConnect, HelpNavigator.Topic, ConfAppHelpTopics.ResolveConflicts);
            }
            catch (Exception ex)
            {
                DisplayMessages.ReportError(ex);
            }
            finally
            {
                tracer.Dispose();
            }
        }

        #endregion Eventhandlers

        #region Methods

        private delegate void ExternCloseDelegate();

        /// <summary>
        /// Closes the form from any thread
        /// </summary>
        public void ExternClose()
        {
            Tracer tracer = new Tracer();
            try
            {
                // Called from another thread, the method reposts itself to the UI thread with
                // BeginInvoke and returns without waiting; the second pass runs on the UI thread
                // and sets OK. Exceptions are swallowed.
                if (InvokeRequired)
                {
                    BeginInvoke(new ExternCloseDelegate(this.ExternClose));
                }
                else
                {
                    DialogResult = DialogResult.OK;
                    Hide();
                }
            }
            catch { }
            finally
            {
                tracer.Dispose();
            }
        }

        #endregion Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The constructor overwrites the positions and the "???" texts set here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmManageConflicts));
            this.lblInfo1 = new Label();
            this.checkedListBoxProducts = new CheckedListBox();
            this.lblInfo3 = new Label();
            this.lblInfo4 = new Label();
            this.btnBack = new Button();
            this.btnHelp = new Button();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = FlatStyle.System;
            this.btnOK.Location = new Point(174, 322);
            this.btnOK.Text = "???";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatStyle = FlatStyle.System;
            this.btnCancel.Location = new Point(268, 322);
            this.btnCancel.Text = "???";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // lblInfo1
            // 
            this.lblInfo1.BackColor = Color.Transparent;
            this.lblInfo1.Location = new Point(24, 24);
            this.lblInfo1.Name = "lblInfo1";
            this.lblInfo1.Size = new Size(420, 45);
            this.lblInfo1.TabIndex = 2;
            this.lblInfo1.Text = "???";
            // 
            // checkedListBoxProducts
            // 
            this.checkedListBoxProducts.BorderStyle = BorderStyle.FixedSingle;
            this.checkedListBoxProducts.FormattingEnabled = true;
            this.checkedListBoxProducts.Location = new Point(24, 81);
            this.checkedListBoxProducts.Name = "checkedListBoxProducts";
            this.checkedListBoxProducts.ScrollAlwaysVisible = true;
            this.checkedListBoxProducts.Size = new Size(420, 98);
            this.checkedListBoxProducts.Sorted = true;
            this.checkedListBoxProducts.TabIndex = 3;
            // 
            // lblInfo3
            // 
            this.lblInfo3.BackColor = Color.Transparent;
            this.lblInfo3.Location = new Point(24, 204);
            this.lblInfo3.Name = "lblInfo3";
            this.lblInfo3.Size = new Size(420, 45);
            this.lblInfo3.TabIndex = 4;
            this.lblInfo3.Text = "???";
            // 
            // lblInfo4
            // 
            this.lblInfo4.BackColor = Color.Transparent;
            this.lblInfo4.Location = new Point(24, 273);
            this.lblInfo4.Name = "lblInfo4";
            this.lblInfo4.Size = new Size(420, 45);
            this.lblInfo4.TabIndex = 5;
            this.lblInfo4.Text = "???";
            // 
            // btnBack
            // 
            this.btnBack.FlatStyle = FlatStyle.System;
            this.btnBack.Location = new Point(80, 322);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(82, 23);
            this.btnBack.TabIndex = 6;
            this.btnBack.Text = "???";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatStyle = FlatStyle.System;
            this.btnHelp.Location = new Point(362, 322);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(82, 23);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Text = "???";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // frmManageConflicts
            // 
            this.AutoScaleDimensions = new SizeF(7F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(474, 358);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.checkedListBoxProducts);
            this.Controls.Add(this.lblInfo4);
            this.Controls.Add(this.lblInfo1);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.lblInfo3);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmManageConflicts";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "???";
            this.TopMost = true;
            this.HelpRequested += new HelpEventHandler(this.frmManageConflicts_HelpRequested);
            this.Controls.SetChildIndex(this.lblInfo3, 0);
            this.Controls.SetChildIndex(this.btnBack, 0);
            this.Controls.SetChildIndex(this.lblInfo1, 0);
            this.Controls.SetChildIndex(this.lblInfo4, 0);
            this.Controls.SetChildIndex(this.checkedListBoxProducts, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnHelp, 0);
            this.ResumeLayout(false);
        }
    }
}
