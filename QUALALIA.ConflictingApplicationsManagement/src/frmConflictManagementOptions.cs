/*
 * Shows a dialog where the user chooses how conflicts are handled: resolve them automatically,
 * handle them one by one in a follow-up dialog, or ignore them. The constructor fills texts from
 * ConflictManagementStrings and lays out every control from the button height, and the overload
 * also preselects a radio button. btnOK_Click stores the choice through
 * ConAppManagement.SetSoftwareManagement and then acts on it. The outcome goes to the caller as
 * DialogResult plus Hide. ExternClose lets other code, also on other threads, end the dialog; it
 * forwards the request to the follow-up dialog while that is open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using QUALALIA.BaseServices.LogEngine;
using QUALALIA.UI.CommonDialogs;
using QUALALIA.BaseServices.DataAccessor;

namespace QUALALIA.ConflictingApplicationsManagement
{
	public class frmConflictManagementOptions : DialogFormBase {
		/// <summary>
		/// Passed to the follow-up dialog's constructor. It is false while the constructor runs and
		/// true from its last step on.
		/// </summary>
		private bool enableBtnBack = false;
		private int distance;
		private int distanceHalf;
		private int myBorder;
		/// <summary>
		/// Guards the one-time setup in OnPaint.
		/// </summary>
		private bool onlyOnce = true;
		/// <summary>
		/// Non-null only while the follow-up dialog is open, from its creation in btnOK_Click until
		/// it is disposed there; ExternClose checks it to decide where a close request goes.
		/// </summary>
		private frmManageConflicts manageConflicts;

		private System.ComponentModel.IContainer components;
		private Button btnBack;
		private Button btnHelp;
		private Label lblInfo1;
		private Label lblInfo3;
		private Label lblInfo4;
		private Label lblInfo5;
		private RadioButton radioButtonManual;
		private RadioButton radioButtonIgnore;
		private RadioButton radioButtonAuto;
    
		/*****************************
			 Konstruktor 
		*****************************/ 
		public frmConflictManagementOptions() {
			
			InitializeComponent();

			// Spacing is derived from the button height. With the designer height of 23, distance
			// is 24 and distanceHalf is 12.
			distance = btnBack.Size.Height + 1;
			distanceHalf = distance / 2;
			// This is the height of the window frame and title bar, so that the outer size can
			// later be set from a client-area bottom.
			myBorder = (this.Size.Height - this.ClientSize.Height);

			// These are static settings of DisplayMessages, so building another instance of this
			// form replaces them.
			DisplayMessages.MainHandle = (IWin32Window) this;
			DisplayMessages.MainForm = this;

			// Texte initialisieren
			this.Text = ConflictManagementStrings.HardcodedTitle + " " + ConflictManagementStrings.ConflictManagementOptionsTitle;
			// The OK button reads as a next step, since the manual choice leads on to a further
			// dialog.
			this.btnOK.Text = ConflictManagementStrings.ButtonNext;
			this.btnCancel.Text = ConflictManagementStrings.ButtonCancel;
			this.btnBack.Text = ConflictManagementStrings.ButtonBack;
			this.btnBack.Enabled = false;
			this.btnHelp.Text = ConflictManagementStrings.StringHelp;
			this.lblInfo1.Text = ConflictManagementStrings.ConflictOptionsLbl1;
			this.lblInfo3.Text = ConflictManagementStrings.ConflictOptionsLbl3;
			this.lblInfo4.Text = ConflictManagementStrings.ConflictOptionsLbl4;
			this.lblInfo5.Text = ConflictManagementStrings.ConflictOptionsLbl5;
			this.radioButtonAuto.Text = ConflictManagementStrings.ConflictOptionsRbAuto;
			this.radioButtonManual.Text = ConflictManagementStrings.ConflictOptionsRbMan;
			this.radioButtonIgnore.Text = ConflictManagementStrings.ConflictOptionsRbIgnore;

			// size of labels
			this.lblInfo1.Size = new Size(this.ClientSize.Width-(2*distance), lblInfo1.Size.Height);
			// With the designer client width of 474 and distance 24, each label and radio button
			// gets 474 - 48 = 426, which leaves one distance of margin on both sides.
			this.lblInfo3.Size = new Size(this.ClientSize.Width-(2*distance), lblInfo3.Size.Height);
			this.lblInfo4.Size = new Size(this.ClientSize.Width-(2*distance), lblInfo4.Size.Height);
			this.lblInfo5.Size = new Size(this.ClientSize.Width-(2*distance), lblInfo5.Size.Height);
			this.radioButtonAuto.Size = new Size(this.ClientSize.Width-(2*distance), radioButtonAuto.Size.Height);
			this.radioButtonManual.Size = new Size(this.ClientSize.Width-(2*distance), radioButtonManual.Size.Height);
			this.radioButtonIgnore.Size = new Size(this.ClientSize.Width-(2*distance), radioButtonIgnore.Size.Height);

			// position of labels
			this.lblInfo1.Location = new Point(distance, distance);
			// Each control is placed from the Bottom of the one above, so these steps must run top
			// to bottom. Description labels sit half a distance further right than their radio
			// button.
			this.radioButtonAuto.Location = new Point(distance, (this.lblInfo1.Bottom+distance));
			
			// Each description label starts right at its radio button's bottom, with no gap, so it
			// reads as part of that option.
			this.lblInfo3.Location = new Point(distance+distanceHalf, radioButtonAuto.Bottom);
			this.radioButtonManual.Location = new Point(distance, (this.lblInfo3.Bottom+distance));

			this.lblInfo4.Location = new Point(distance+distanceHalf, radioButtonManual.Bottom);
			this.radioButtonIgnore.Location = new Point(distance, (this.lblInfo4.Bottom+distance));

			this.lblInfo5.Location = new Point(distance+distanceHalf, radioButtonIgnore.Bottom);

			// position of buttons
			this.btnHelp.Top = this.lblInfo5.Bottom + distance;
			// Buttons are placed right to left, starting from the help button at the right margin,
			// with half a distance between them.
			this.btnHelp.Left = this.ClientSize.Width - distance - this.btnHelp.Size.Width;

			this.btnCancel.Top = this.btnHelp.Top;
			// With client width 474, distance 24 and a help button 82 wide, help starts at 474 -
			// 24 - 82 = 368, so cancel's left edge is 356 minus cancel's own width.
			this.btnCancel.Left = this.btnHelp.Left - distanceHalf - this.btnCancel.Width;

			this.btnOK.Top = this.btnHelp.Top;
			this.btnOK.Left = this.btnCancel.Left - distanceHalf - this.btnOK.Width;

			this.btnBack.Top = this.btnHelp.Top;
			this.btnBack.Left = this.btnOK.Left - distanceHalf - this.btnBack.Width;

			// Makes the client area end one distance below the button row.
			this.Size = new Size(this.Size.Width, btnHelp.Bottom + distance+myBorder);
			// Set only after layout. The follow-up dialog receives this flag.
			enableBtnBack = true;
			// Keeps the dialog above other windows.
			this.TopMost = true;
		}

		/// <summary>
		/// Chaining to the parameterless constructor means layout and texts are done before the
		/// selection below is made.
		/// </summary>
		public frmConflictManagementOptions(SoftwareManagement softMan)
			: this()
		{
			switch (softMan) {
				case SoftwareManagement.AutoManage:
					this.radioButtonAuto.Checked = true;
					break;
				case SoftwareManagement.IndividuallyManage:
					this.radioButtonManual.Checked = true;
					break;
				case SoftwareManagement.Ignore:
					this.radioButtonIgnore.Checked = true;
					break;
				// Undefined keeps the designer default, where radioButtonAuto is checked.
				case SoftwareManagement.Undefined:
					break;
				// Any other value falls back to individual handling.
				default:
					this.radioButtonManual.Checked = true;
					break;
			}
		}
		
		/*****************************
			 SONSTIGES
		*****************************/  
		private void btnOK_Click(object sender, EventArgs e) {
			// The wait cursor is set here and is not reset in this method.
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			// The radio buttons share one parent, so only one is checked and only one branch below
			// runs.
			if (this.radioButtonAuto.Checked) {

				// The Tracer's using block spans the whole branch, including any error report.
				using (Tracer tracer = new Tracer("auto-manage conflict")) {
					try {
						// The mode is stored before the resolve is attempted, so it stays set even
						// if resolving fails.
						ConAppManagement.SetSoftwareManagement(SoftwareManagement.AutoManage);
          
						// On failure the form stays shown without a DialogResult, so the user can
						// choose again.
						if (ConAppManagement.ResolveAllConflicts() == false) {
							DisplayMessages.DisplayWarningMessage(ConflictManagementStrings.ConflictNotSolved1);
							this.Visible = true;
							this.Refresh();
						} 
						else {
							this.DialogResult = DialogResult.OK;
							this.Hide();
						}
					}
					catch (Exception ex) {
						// After an exception no DialogResult is set, so the form remains open.
						DisplayMessages.ReportError(ex);
					}
				}
			}
        
			if (this.radioButtonManual.Checked) {
				using (Tracer tracer = new Tracer("individually conflict management")) {
					try {
						ConAppManagement.SetSoftwareManagement(SoftwareManagement.IndividuallyManage);

						// This form is hidden while the modal follow-up dialog is shown and is
						// shown again only on Abort.
						this.Visible = false;

						// enableBtnBack is already true here, because it was set at the end of the
						// constructor.
						manageConflicts = new frmManageConflicts(enableBtnBack);
						DialogResult result = manageConflicts.ShowDialog();
                    
						switch (result) {
							// Abort from the follow-up dialog means going back to this form.
							case DialogResult.Abort:
								Visible = true;
								Refresh();
								break;
							case DialogResult.OK:
								this.DialogResult = DialogResult.OK;
								this.Hide();
								break;
							case DialogResult.Cancel:
								this.DialogResult = DialogResult.Cancel;
								this.Hide();
								break;
							// Any other result counts as cancel.
							default:
								this.DialogResult = DialogResult.Cancel;
								this.Hide();
								break;
						}
						// The follow-up dialog is disposed for every result before the reference
						// is cleared.
						manageConflicts.Dispose();
						// Clearing the reference makes a later ExternClose close this form again
						// instead of forwarding.
						manageConflicts = null;
					}
					catch (Exception ex) {
						DisplayMessages.ReportError(ex);
					}
				}
			}

			if (this.radioButtonIgnore.Checked) {
				ConAppManagement.SetSoftwareManagement(SoftwareManagement.Ignore);

				using (Tracer tracer = new Tracer("ignore conflict")) {
						try {
						// Unlike the auto branch, the result is set before IgnoreAllConflicts
						// runs, so it is already OK if that call throws.
						this.DialogResult = DialogResult.OK;
						ConAppManagement.IgnoreAllConflicts();
						this.Hide();
					}
					catch (Exception ex) {
						DisplayMessages.ReportError(ex);
					}
				}
			}
		}

		/// <summary>
		/// Cancel only sets the result and hides the form; it calls nothing on ConAppManagement.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e) {
			using (Tracer tracer = new Tracer()) {
				try {
					this.DialogResult = DialogResult.Cancel;
					this.Hide();
				}
				catch (Exception ex) {
					DisplayMessages.ReportError(ex);
				}
			}
		}

		/// <summary>
		/// F1 and the Help button open the same topic of the same help file.
		/// </summary>
		private void frmConflictManagementOptions_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent) {
			using (Tracer tracer = new Tracer()) {
				try {
					Help.ShowHelp(this, QUALALIA.BaseServices.DataAccessor.DataStore.HelpfileMobileConnect, HelpNavigator.Topic, ConfAppHelpTopics.ResolveConflicts);
				}
				catch (Exception ex) {
					DisplayMessages.ReportError(ex);
				}
			}
		}

		private void btnHelp_Click(object sender, EventArgs e) {
			using (Tracer tracer = new Tracer()) {
				try {
					Help.ShowHelp(this, QUALALIA.BaseServices.DataAccessor.DataStore.HelpfileMobileConnect, HelpNavigator.Topic, ConfAppHelpTopics.ResolveConflicts);
				}
				catch (Exception ex) {
					DisplayMessages.ReportError(ex);
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Focus and wait cursor are set only on the first paint, when the controls are
			// visible.
			if (onlyOnce == true)
			{
				// OK gets the initial focus, so Enter moves on with the preselected option.
				btnOK.Focus();
				onlyOnce = false;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			}
		}

		/// <summary>
		/// Ends the dialog from outside. Exceptions are caught and dropped without being reported.
		/// </summary>
		public void ExternClose() 
		{
		   	using (Tracer tracer = new Tracer()) 
			{
				try 
				{
					if (this.InvokeRequired == true) {
						// ExternClose may be called from another thread. BeginInvoke queues the
						// same method on the UI thread and returns at once, so everything below
						// runs only on the UI thread.
						this.BeginInvoke(new ExternCloseDelegate(ExternClose));
						return;
					}
					// While the follow-up dialog is open, this form is hidden, so the close
					// request goes to that dialog. Its result then decides this form's result in
					// btnOK_Click.
					if (manageConflicts != null) 
					{
						manageConflicts.ExternClose();
					}
					else 
					{
						// A close from outside counts as OK, not as cancel.
						this.DialogResult = DialogResult.OK;
						this.Hide();
					}

				}
				catch (Exception) 
				{
				}
			}
		}

		/// <summary>
		/// Disposes the designer container's components before the base form.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Lets ExternClose pass itself to BeginInvoke.
		/// </summary>
		private delegate void ExternCloseDelegate(); // Delegate der ExternClose

		/// <summary>
		/// The designer's texts, locations and sizes are mostly replaced by the constructor. What
		/// stays is the checked state, tab order, styles, event wiring and the client size that the
		/// layout reads.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConflictManagementOptions));
			this.btnBack = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.lblInfo1 = new System.Windows.Forms.Label();
			this.radioButtonAuto = new System.Windows.Forms.RadioButton();
			this.lblInfo3 = new System.Windows.Forms.Label();
			this.radioButtonManual = new System.Windows.Forms.RadioButton();
			this.lblInfo4 = new System.Windows.Forms.Label();
			this.radioButtonIgnore = new System.Windows.Forms.RadioButton();
			this.lblInfo5 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(174, 342);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "???";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(268, 342);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "???";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnBack
			// 
			this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBack.Location = new System.Drawing.Point(80, 342);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(82, 23);
			this.btnBack.TabIndex = 3;
			this.btnBack.Text = "???";
			this.btnBack.UseVisualStyleBackColor = true;
			// 
			// btnHelp
			// 
			this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnHelp.Location = new System.Drawing.Point(362, 342);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(82, 23);
			this.btnHelp.TabIndex = 6;
			this.btnHelp.Text = "???";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// lblInfo1
			// 
			this.lblInfo1.BackColor = System.Drawing.Color.Transparent;
			this.lblInfo1.Location = new System.Drawing.Point(24, 24);
			this.lblInfo1.Name = "lblInfo1";
			this.lblInfo1.Size = new System.Drawing.Size(420, 45);
			this.lblInfo1.TabIndex = 4;
			this.lblInfo1.Text = "???";
			// 
			// radioButtonAuto
			// 
			this.radioButtonAuto.AutoSize = true;
			this.radioButtonAuto.BackColor = System.Drawing.Color.Transparent;
			this.radioButtonAuto.Checked = true;
			this.radioButtonAuto.Location = new System.Drawing.Point(24, 93);
			this.radioButtonAuto.Name = "radioButtonAuto";
			this.radioButtonAuto.Size = new System.Drawing.Size(43, 17);
			this.radioButtonAuto.TabIndex = 0;
			this.radioButtonAuto.TabStop = true;
			this.radioButtonAuto.Text = "???";
			this.radioButtonAuto.UseVisualStyleBackColor = false;
			// 
			// lblInfo3
			// 
			this.lblInfo3.BackColor = System.Drawing.Color.Transparent;
			this.lblInfo3.Location = new System.Drawing.Point(40, 117);
			this.lblInfo3.Name = "lblInfo3";
			this.lblInfo3.Size = new System.Drawing.Size(405, 45);
			this.lblInfo3.TabIndex = 6;
			this.lblInfo3.Text = "???";
			// 
			// radioButtonManual
			// 
			this.radioButtonManual.AutoSize = true;
			this.radioButtonManual.BackColor = System.Drawing.Color.Transparent;
			this.radioButtonManual.Location = new System.Drawing.Point(24, 186);
			this.radioButtonManual.Name = "radioButtonManual";
			this.radioButtonManual.Size = new System.Drawing.Size(43, 17);
			this.radioButtonManual.TabIndex = 1;
			this.radioButtonManual.TabStop = true;
			this.radioButtonManual.Text = "???";
			this.radioButtonManual.UseVisualStyleBackColor = false;
			// 
			// lblInfo4
			// 
			this.lblInfo4.BackColor = System.Drawing.Color.Transparent;
			this.lblInfo4.Location = new System.Drawing.Point(40, 210);
			this.lblInfo4.Name = "lblInfo4";
			this.lblInfo4.Size = new System.Drawing.Size(405, 30);
			this.lblInfo4.TabIndex = 8;
			this.lblInfo4.Text = "???";
			// 
			// radioButtonIgnore
			// 
			this.radioButtonIgnore.AutoSize = true;
			this.radioButtonIgnore.BackColor = System.Drawing.Color.Transparent;
			this.radioButtonIgnore.Location = new System.Drawing.Point(24, 264);
			this.radioButtonIgnore.Name = "radioButtonIgnore";
			this.radioButtonIgnore.Size = new System.Drawing.Size(43, 17);
			this.radioButtonIgnore.TabIndex = 2;
			this.radioButtonIgnore.TabStop = true;
			this.radioButtonIgnore.Text = "???";
			this.radioButtonIgnore.UseVisualStyleBackColor = false;
			// 
			// lblInfo5
			// 
			this.lblInfo5.BackColor = System.Drawing.Color.Transparent;
			this.lblInfo5.Location = new System.Drawing.Point(40, 288);
			this.lblInfo5.Name = "lblInfo5";
			this.lblInfo5.Size = new System.Drawing.Size(405, 30);
			this.lblInfo5.TabIndex = 10;
			this.lblInfo5.Text = "???";
			// 
			// frmConflictManagementOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(474, 368);
			this.Controls.Add(this.lblInfo5);
			this.Controls.Add(this.radioButtonIgnore);
			this.Controls.Add(this.lblInfo4);
			this.Controls.Add(this.radioButtonManual);
			this.Controls.Add(this.lblInfo3);
			this.Controls.Add(this.radioButtonAuto);
			this.Controls.Add(this.lblInfo1);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmConflictManagementOptions";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "???";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.frmConflictManagementOptions_HelpRequested);
			this.Controls.SetChildIndex(this.btnHelp, 0);
			this.Controls.SetChildIndex(this.btnBack, 0);
			this.Controls.SetChildIndex(this.lblInfo1, 0);
			this.Controls.SetChildIndex(this.radioButtonAuto, 0);
			this.Controls.SetChildIndex(this.lblInfo3, 0);
			this.Controls.SetChildIndex(this.radioButtonManual, 0);
			this.Controls.SetChildIndex(this.lblInfo4, 0);
			this.Controls.SetChildIndex(this.radioButtonIgnore, 0);
			this.Controls.SetChildIndex(this.lblInfo5, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
