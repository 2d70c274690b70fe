/*
 * Shows a borderless, skinned activation dialog. In it the user picks activation by internet,
 * e-mail or phone, and each choice is backed by a panel hosted inside animationPanel; the user can
 * then register, run the demo, buy, or cancel. The constructor reads the language from
 * preferences, builds the three panels and applies localized text, fonts, colors and skins before
 * the form is shown, and Load then stores a zero-padded hardware id from a native library on
 * RegForm. Register sends the request to whichever panel is visible and turns its numeric result
 * into a message, and DialogResult reports the outcome: OK for success, Ignore for the demo,
 * Cancel otherwise. Dragging the form, its labels or the panel area moves the window.
 */
using System;
using System.ComponentModel;
using Bradanor.HairMaster.Gui;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Core;
using System.Runtime.InteropServices;
using System.Resources;
using System.Diagnostics;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;
using Bradanor.HairMaster.Panels;

namespace HairMaster
{
	/// <summary>
	/// Summary description for ActivatedDialog.
	/// </summary>
	public class ActivatedDialog : Bradanor.HairMaster.Gui.FadeForm, ILocalizable, IActionNotify
	{
		private Bradanor.HairMaster.Gui.SkinButton getCodeBtn;
		private Bradanor.HairMaster.Gui.SkinButton regBtn;
		private Bradanor.HairMaster.Gui.SkinButton escBtn;
		private Bradanor.HairMaster.Gui.SkinLabel titleLabel;
		private Bradanor.HairMaster.IO.Localizer localizer;
		private System.Windows.Forms.ToolTip toolTip;
		private Bradanor.HairMaster.Gui.SkinRadioButton byPhoneBtn;
		private Bradanor.HairMaster.Gui.SkinRadioButton byEmailData;
		private Bradanor.HairMaster.Gui.SkinRadioButton byInternet;
		private Bradanor.HairMaster.Gui.AnimationPanel animationPanel;
		private Bradanor.HairMaster.Panels.ActPhonePanel actPhone;
		private Bradanor.HairMaster.Panels.ActEmailPanel actEmail;
		private Bradanor.HairMaster.Panels.ActInternet actWww;
		/// <summary>
		/// Static field written by the parameterized constructor; the Instance property reads and
		/// writes this same shared field, so the last dialog constructed that way wins.
		/// </summary>
		private static ActivatedDialog instance = null;
		private Bradanor.HairMaster.Gui.SkinButton runDemoBtn;
		private Bradanor.HairMaster.Gui.SkinButton buyBtn;
		private string buyString = string.Empty;
		private System.Drawing.Color color1 = Color.Empty;
		private System.Drawing.Color color2 = Color.Empty;
		private Bradanor.HairMaster.Gui.SkinLabel instLabel;
		private Bradanor.HairMaster.Gui.SkinButton closeBtn;
		private string edittext = string.Empty;
		/// <summary>
		/// Screen position of the cursor at the previous drag step; Point.Empty means no drag is in
		/// progress, which is what MouseMove checks before moving the form.
		/// </summary>
		private System.Drawing.Point m_prevPoint = Point.Empty;
		/// <summary>
		/// Background image loaded in Localize and drawn by gradientPanel_Paint; it stays null if
		/// Localize fails before reaching it, and then nothing is drawn over the panel.
		/// </summary>
		private System.Drawing.Image m_BackImage;
		private Bradanor.HairMaster.Gui.GradientPanel gradientPanel;	

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		[DllImport("HMCode.dll", CharSet = CharSet.Auto)]
		private static extern UInt32 MAKE_HARDWAREID();

		[DllImport("HMCode.dll", CharSet = CharSet.Auto)]
		private static extern UInt32 LicenseTest(UInt32 dwCode);

		public ActivatedDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// DialogResult starts as Cancel, so the dialog reports Cancel unless a later handler sets
		/// another result. The order matters: the panels must exist before Localize runs, because
		/// Localize calls each panel's Localize, and actWww must exist before its EmailSent event
		/// is subscribed.
		/// </summary>
		public ActivatedDialog(UInt32 text)
		{
			InitializeComponent();
			this.DialogResult = DialogResult.Cancel;

			string language = Preferencer.Instance.GetAttribute(XmlNodes.Language, XmlAttributes.Comment).ToString();
			localizer = new Localizer(language, 42);
			IniPanels();

			Localize(localizer);
			Invalidate();

			// Makes this dialog the one returned by the Instance property.
			instance = this;

			// When the internet panel raises EmailSent, actWww_emailSent brings the e-mail panel
			// and the buttons back in line with the e-mail radio button.
			actWww.EmailSent += new ActInternet.EmailSentHandler(actWww_emailSent);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivatedDialog));
            this.titleLabel = new Bradanor.HairMaster.Gui.SkinLabel();
            this.getCodeBtn = new Bradanor.HairMaster.Gui.SkinButton();
            this.regBtn = new Bradanor.HairMaster.Gui.SkinButton();
            this.escBtn = new Bradanor.HairMaster.Gui.SkinButton();
            this.byPhoneBtn = new Bradanor.HairMaster.Gui.SkinRadioButton();
            this.byEmailData = new Bradanor.HairMaster.Gui.SkinRadioButton();
            this.byInternet = new Bradanor.HairMaster.Gui.SkinRadioButton();
            this.animationPanel = new Bradanor.HairMaster.Gui.AnimationPanel();
            this.runDemoBtn = new Bradanor.HairMaster.Gui.SkinButton();
            this.buyBtn = new Bradanor.HairMaster.Gui.SkinButton();
            this.instLabel = new Bradanor.HairMaster.Gui.SkinLabel();
            this.closeBtn = new Bradanor.HairMaster.Gui.SkinButton();
            this.gradientPanel = new Bradanor.HairMaster.Gui.GradientPanel();
            ((System.ComponentModel.ISupportInitialize)(this.titleLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.getCodeBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.regBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.escBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.byPhoneBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.byEmailData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.byInternet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.runDemoBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buyBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeBtn)).BeginInit();
            this.gradientPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.titleLabel.BackColor = System.Drawing.Color.Transparent;
            this.titleLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.titleLabel.Location = new System.Drawing.Point(8, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.titleLabel.Size = new System.Drawing.Size(457, 48);
            this.titleLabel.TabIndex = 25;
            this.titleLabel.Text = "Choose the activation  version";
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.titleLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseMove);
            this.titleLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseDown);
            this.titleLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseUp);
            // 
            // getCodeBtn
            // 
            this.getCodeBtn.ActiveSkin = ((System.Drawing.Image)(resources.GetObject("getCodeBtn.ActiveSkin")));
            this.getCodeBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.getCodeBtn.BackColor = System.Drawing.Color.Transparent;
            this.getCodeBtn.ForeColor = System.Drawing.Color.White;
            this.getCodeBtn.Location = new System.Drawing.Point(136, 261);
            this.getCodeBtn.LockResize = false;
            this.getCodeBtn.Name = "getCodeBtn";
            this.getCodeBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("getCodeBtn.NormalSkin")));
            this.getCodeBtn.PressedSkin = ((System.Drawing.Image)(resources.GetObject("getCodeBtn.PressedSkin")));
            this.getCodeBtn.Size = new System.Drawing.Size(192, 30);
            this.getCodeBtn.TabIndex = 2;
            this.getCodeBtn.Text = "Get Activation Code";
            this.getCodeBtn.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.getCodeBtn.UseVisualStyleBackColor = false;
            this.getCodeBtn.Visible = false;
            this.getCodeBtn.Click += new System.EventHandler(this.getCodeBtn_Click);
            // 
            // regBtn
            // 
            this.regBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.regBtn.BackColor = System.Drawing.Color.Transparent;
            this.regBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.regBtn.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.regBtn.Location = new System.Drawing.Point(8, 427);
            this.regBtn.LockResize = false;
            this.regBtn.Name = "regBtn";
            this.regBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("regBtn.NormalSkin")));
            this.regBtn.Size = new System.Drawing.Size(90, 30);
            this.regBtn.TabIndex = 3;
            this.regBtn.Text = "Register";
            this.regBtn.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.regBtn.UseVisualStyleBackColor = false;
            this.regBtn.Click += new System.EventHandler(this.regBtn_Click);
            // 
            // escBtn
            // 
            this.escBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.escBtn.BackColor = System.Drawing.Color.Transparent;
            this.escBtn.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.escBtn.Location = new System.Drawing.Point(363, 427);
            this.escBtn.LockResize = false;
            this.escBtn.Name = "escBtn";
            this.escBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("escBtn.NormalSkin")));
            this.escBtn.Size = new System.Drawing.Size(90, 30);
            this.escBtn.TabIndex = 6;
            this.escBtn.Text = "Cancel";
            this.escBtn.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.escBtn.UseVisualStyleBackColor = false;
            this.escBtn.Click += new System.EventHandler(this.escBtn_Click);
            this.escBtn.Leave += new System.EventHandler(this.escBtn_Leave);
            this.escBtn.Enter += new System.EventHandler(this.escBtn_Enter);
            // 
            // byPhoneBtn
            // 
            this.byPhoneBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.byPhoneBtn.BackColor = System.Drawing.Color.Transparent;
            this.byPhoneBtn.Location = new System.Drawing.Point(309, 125);
            this.byPhoneBtn.Name = "byPhoneBtn";
            this.byPhoneBtn.Size = new System.Drawing.Size(144, 24);
            this.byPhoneBtn.TabIndex = 0;
            this.byPhoneBtn.Text = "activate by phone";
            this.byPhoneBtn.UseVisualStyleBackColor = false;
            this.byPhoneBtn.Leave += new System.EventHandler(this.byPhoneBtn_Leave);
            this.byPhoneBtn.CheckedChanged += new System.EventHandler(this.byPhoneBtn_CheckedChanged);
            // 
            // byEmailData
            // 
            this.byEmailData.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.byEmailData.BackColor = System.Drawing.Color.Transparent;
            this.byEmailData.Location = new System.Drawing.Point(156, 125);
            this.byEmailData.Name = "byEmailData";
            this.byEmailData.Size = new System.Drawing.Size(144, 24);
            this.byEmailData.TabIndex = 0;
            this.byEmailData.Text = "activate by e-mail";
            this.byEmailData.UseVisualStyleBackColor = false;
            this.byEmailData.Enter += new System.EventHandler(this.byEmailData_Enter);
            this.byEmailData.CheckedChanged += new System.EventHandler(this.byEmailData_CheckedChanged);
            // 
            // byInternet
            // 
            this.byInternet.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.byInternet.BackColor = System.Drawing.Color.Transparent;
            this.byInternet.Checked = true;
            this.byInternet.Location = new System.Drawing.Point(12, 125);
            this.byInternet.Name = "byInternet";
            this.byInternet.Size = new System.Drawing.Size(144, 24);
            this.byInternet.TabIndex = 0;
            this.byInternet.TabStop = true;
            this.byInternet.Text = "activate by internet";
            this.byInternet.UseVisualStyleBackColor = false;
            this.byInternet.Leave += new System.EventHandler(this.byInternet_Leave);
            this.byInternet.Enter += new System.EventHandler(this.byInternet_Enter);
            this.byInternet.CheckedChanged += new System.EventHandler(this.byInternet_CheckedChanged);
            // 
            // animationPanel
            // 
            this.animationPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.animationPanel.BackColor = System.Drawing.Color.Transparent;
            this.animationPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.animationPanel.Location = new System.Drawing.Point(8, 153);
            this.animationPanel.Name = "animationPanel";
            this.animationPanel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.animationPanel.Size = new System.Drawing.Size(450, 268);
            this.animationPanel.TabIndex = 1;
            this.animationPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseMove);
            this.animationPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseDown);
            this.animationPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseUp);
            // 
            // runDemoBtn
            // 
            this.runDemoBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.runDemoBtn.BackColor = System.Drawing.Color.Transparent;
            this.runDemoBtn.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.runDemoBtn.Location = new System.Drawing.Point(131, 427);
            this.runDemoBtn.LockResize = false;
            this.runDemoBtn.Name = "runDemoBtn";
            this.runDemoBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("runDemoBtn.NormalSkin")));
            this.runDemoBtn.Size = new System.Drawing.Size(90, 30);
            this.runDemoBtn.TabIndex = 4;
            this.runDemoBtn.Text = "Run demo";
            this.runDemoBtn.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.runDemoBtn.UseVisualStyleBackColor = false;
            this.runDemoBtn.Click += new System.EventHandler(this.runDemoBtn_Click);
            // 
            // buyBtn
            // 
            this.buyBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buyBtn.BackColor = System.Drawing.Color.Transparent;
            this.buyBtn.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.buyBtn.Location = new System.Drawing.Point(244, 427);
            this.buyBtn.LockResize = false;
            this.buyBtn.Name = "buyBtn";
            this.buyBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("buyBtn.NormalSkin")));
            this.buyBtn.Size = new System.Drawing.Size(90, 30);
            this.buyBtn.TabIndex = 5;
            this.buyBtn.Text = "Buy full version";
            this.buyBtn.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.buyBtn.UseVisualStyleBackColor = false;
            this.buyBtn.Click += new System.EventHandler(this.buyBtn_Click);
            // 
            // instLabel
            // 
            this.instLabel.BackColor = System.Drawing.Color.Transparent;
            this.instLabel.ForeColor = System.Drawing.Color.White;
            this.instLabel.Location = new System.Drawing.Point(8, 48);
            this.instLabel.Name = "instLabel";
            this.instLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.instLabel.Size = new System.Drawing.Size(448, 72);
            this.instLabel.TabIndex = 16;
            this.instLabel.Text = resources.GetString("instLabel.Text");
            this.instLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.instLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseMove);
            this.instLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseDown);
            this.instLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseUp);
            // 
            // closeBtn
            // 
            this.closeBtn.BackColor = System.Drawing.Color.Transparent;
            this.closeBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.closeBtn.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.closeBtn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.closeBtn.Location = new System.Drawing.Point(432, 6);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("closeBtn.NormalSkin")));
            this.closeBtn.ShowPushing = true;
            this.closeBtn.Size = new System.Drawing.Size(24, 24);
            this.closeBtn.TabIndex = 26;
            this.closeBtn.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.closeBtn.UseVisualStyleBackColor = false;
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // gradientPanel
            // 
            this.gradientPanel.Caption = null;
            this.gradientPanel.Controls.Add(this.closeBtn);
            this.gradientPanel.Controls.Add(this.getCodeBtn);
            this.gradientPanel.Controls.Add(this.instLabel);
            this.gradientPanel.Controls.Add(this.byPhoneBtn);
            this.gradientPanel.Controls.Add(this.titleLabel);
            this.gradientPanel.Controls.Add(this.byInternet);
            this.gradientPanel.Controls.Add(this.byEmailData);
            this.gradientPanel.Controls.Add(this.escBtn);
            this.gradientPanel.Controls.Add(this.regBtn);
            this.gradientPanel.Controls.Add(this.buyBtn);
            this.gradientPanel.Controls.Add(this.runDemoBtn);
            this.gradientPanel.Controls.Add(this.animationPanel);
            this.gradientPanel.EndColor = System.Drawing.Color.Red;
            this.gradientPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientPanel.HorizontalScroll = false;
            this.gradientPanel.InnerShadow = false;
            this.gradientPanel.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel.Name = "gradientPanel";
            this.gradientPanel.ShadowAnchors = System.Windows.Forms.AnchorStyles.None;
            this.gradientPanel.ShowLineBorder = false;
            this.gradientPanel.ShowShadow = false;
            this.gradientPanel.Size = new System.Drawing.Size(465, 467);
            this.gradientPanel.StartColor = System.Drawing.Color.Black;
            this.gradientPanel.TabIndex = 27;
            this.gradientPanel.VerticalScroll = false;
            this.gradientPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.gradientPanel_Paint);
            // 
            // ActivatedDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(149)))), ((int)(((byte)(52)))), ((int)(((byte)(63)))));
            this.ClientSize = new System.Drawing.Size(465, 465);
            this.Controls.Add(this.gradientPanel);
            this.ForeColor = System.Drawing.Color.Transparent;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ActivatedDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Enter activation code";
            this.Load += new System.EventHandler(this.ActivatedDialog_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseUp);
            this.SizeChanged += new System.EventHandler(this.ActivatedDialog_SizeChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ActivatedDialog_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.titleLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.getCodeBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.regBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.escBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.byPhoneBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.byEmailData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.byInternet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.runDemoBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buyBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.closeBtn)).EndInit();
            this.gradientPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		public ActivatedDialog Instance
		{
			set
			{
				instance = value;
			}
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Creates the three activation panels and adds them to animationPanel, then hides every
		/// child and shows only the internet panel, which matches byInternet being checked in the
		/// designer.
		/// </summary>
		private void IniPanels()
		{
			actPhone = new Bradanor.HairMaster.Panels.ActPhonePanel();
			actEmail = new Bradanor.HairMaster.Panels.ActEmailPanel();
			actWww = new Bradanor.HairMaster.Panels.ActInternet();

			animationPanel.Controls.Add(actPhone);
			animationPanel.Controls.Add(actEmail);
			animationPanel.Controls.Add(actWww);

			foreach(Control c in animationPanel.Controls)
			{
				c.Visible = false;
			}
			actWww.Visible = true;
		}

		/// <summary>
		/// Switches back to the internet panel, calling SetVisibility with true, hides the other
		/// two panels, and disables Register and hides this button. Any exception in these steps is
		/// reported as a warning that the internet cannot be reached.
		/// </summary>
		private void getCodeBtn_Click(object sender, System.EventArgs e)
		{
			try
			{
				actWww.SetVisibility(true);
				actWww.Visible = true;
				actPhone.Visible = false;
				actEmail.Visible = false;
				regBtn.Enabled = false;
				getCodeBtn.Enabled = false;
				getCodeBtn.Visible = false;
			}
			catch (Exception)
			{
				string message = localizer.GetString(XmlNodes.Activation_NoAccessInternet);
				MessageDlg.Show(localizer, this, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void regBtn_Click(object sender, System.EventArgs e)
		{
			// The result starts at 10, so if no panel is visible the switch shows the message for
			// code 10.
			int result = 10;
			if (actEmail.Visible)
			{
				result = actEmail.Register();
			}
			else if (actPhone.Visible)
			{
				result = actPhone.Register();
			}
			else if (actWww.Visible)
			{
				result = actWww.Register();
			}

			// Each code from 0 to 12 shows its own localized message. Only 0 is success: it sets
			// DialogResult to OK, which closes the dialog when it is shown modally. Values outside
			// 0 to 12 show nothing.
			switch(result)
			{
				case 0:
					MessageDlg.Show(this, XmlNodes.RegForm_CongratsActivation, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.DialogResult = DialogResult.OK;
					break;
				case 1:
					MessageDlg.Show(this, XmlNodes.RegForm_SerialNumberTooShort, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 2:
					MessageDlg.Show(this, XmlNodes.RegForm_YouMistyped, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 3:
					MessageDlg.Show(this, XmlNodes.RegForm_ItSeemsToBe, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 4:
					MessageDlg.Show(this, XmlNodes.RegForm_ThisSeemsToBe, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 5:
					MessageDlg.Show(this, XmlNodes.RegForm_ThisSeemsToBeInvalid, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 6:
					MessageDlg.Show(this, XmlNodes.RegForm_ThisSeemsToBeOld, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 7:
					MessageDlg.Show(this, XmlNodes.RegForm_UnsupportedCDLight, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 8:
					MessageDlg.Show(this, XmlNodes.RegForm_SerialReservedForUnlimited, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 9:
					MessageDlg.Show(this, XmlNodes.RegForm_SerialReservedForUnlimited, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 10:
					MessageDlg.Show(this, XmlNodes.RegForm_QQReserved, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 11:
					MessageDlg.Show(this, XmlNodes.RegForm_HaveToEnterEmailOrCard, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				case 12:
					MessageDlg.Show(this, XmlNodes.RegForm_HaveToEnterEmail, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				default:
					break;
			}
		}

		private void escBtn_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Every lookup runs inside one try with an empty catch, so the first failing lookup
		/// silently skips everything after it and those controls keep their designer values. The
		/// icon lookup has its own inner try, so a missing icon does not stop the rest.
		/// </summary>
		public void Localize(Localizer localizer)
		{
			try
			{
				try
				{
					Icon icon = localizer.GetIcon(XmlNodes.SysIcon);
					if(icon != null)
					{
						this.Icon = icon;
					}
				}
				catch (Exception) 
				{
				}
				gradientPanel.StartColor = localizer.GetColor(XmlNodes.Colors, XmlAttributes.DialogStartBackgroundColor);
				gradientPanel.EndColor = localizer.GetColor(XmlNodes.Colors, XmlAttributes.DialogEndBackgroundColor);
				// Both color fields receive the start background color.
				color1 = color2 = localizer.GetColor(XmlNodes.Colors, XmlAttributes.DialogStartBackgroundColor);
				this.Text = localizer.GetString(XmlNodes.RegForm_Activation);
				titleLabel.Text = localizer.GetString(XmlNodes.RegForm_ActivationFails);
				titleLabel.Font = localizer.GetFont(XmlNodes.RegForm_ActivationFails);
				byPhoneBtn.Text = localizer.GetString(XmlNodes.RegForm_ByPhone);
				byPhoneBtn.Font = localizer.GetFont(XmlNodes.RegForm_ByPhone);
				byInternet.Text = localizer.GetString(XmlNodes.RegForm_ByInternet);
				byInternet.Font = localizer.GetFont(XmlNodes.RegForm_ByInternet);
				instLabel.Text = localizer.GetString(XmlNodes.RegForm_InstructionByPhone);
				instLabel.Font = localizer.GetFont(XmlNodes.RegForm_InstructionByPhone);
				byEmailData.Text = localizer.GetString(XmlNodes.RegForm_ByEmail);
				byEmailData.Font = localizer.GetFont(XmlNodes.RegForm_ByEmail);
				m_BackImage = localizer.GetImage(XmlNodes.RegForm_BackGround, XmlAttributes.ImagePath);
				regBtn.NormalSkin = localizer.GetImage(XmlNodes.RegForm_Register, XmlAttributes.ImagePath);
				regBtn.ActiveSkin = localizer.GetImage(XmlNodes.RegForm_Register, XmlAttributes.ImagePathActive);
				regBtn.PressedSkin = localizer.GetImage(XmlNodes.RegForm_Register, XmlAttributes.ImagePathPressed);
				regBtn.Text = localizer.GetString(XmlNodes.RegForm_Register);
				runDemoBtn.NormalSkin = localizer.GetImage(XmlNodes.RegForm_RunDemo, XmlAttributes.ImagePath);
				runDemoBtn.ActiveSkin = localizer.GetImage(XmlNodes.RegForm_RunDemo, XmlAttributes.ImagePathActive);
				runDemoBtn.PressedSkin = localizer.GetImage(XmlNodes.RegForm_RunDemo, XmlAttributes.ImagePathPressed);
				runDemoBtn.Text = localizer.GetString(XmlNodes.RegForm_RunDemo);
				if(HMHelper.ItemIsVisible( XmlNodes.RegForm_RunDemo) == false)
				{
					runDemoBtn.Visible = false;
					buyBtn.Left = (Left + Width)/2 - buyBtn.Width / 2;
				}
				closeBtn.NormalSkin = localizer.GetImage(XmlNodes.RegForm_ClosedImageBottom, XmlAttributes.ImagePath);
				closeBtn.ActiveSkin = localizer.GetImage(XmlNodes.RegForm_ClosedImageBottom, XmlAttributes.ImagePathActive);
				closeBtn.PressedSkin = localizer.GetImage(XmlNodes.RegForm_ClosedImageBottom, XmlAttributes.ImagePathPressed);

				escBtn.NormalSkin = localizer.GetImage(XmlNodes.RegForm_Cancel, XmlAttributes.ImagePath);
				escBtn.ActiveSkin = localizer.GetImage(XmlNodes.RegForm_Cancel, XmlAttributes.ImagePathActive);
				escBtn.PressedSkin = localizer.GetImage(XmlNodes.RegForm_Cancel, XmlAttributes.ImagePathPressed);
				escBtn.Text = localizer.GetString(XmlNodes.RegForm_Cancel);
				buyBtn.NormalSkin = localizer.GetImage(XmlNodes.RegForm_BuyFullVersion, XmlAttributes.ImagePath);
				buyBtn.ActiveSkin = localizer.GetImage(XmlNodes.RegForm_BuyFullVersion, XmlAttributes.ImagePathActive);
				buyBtn.PressedSkin = localizer.GetImage(XmlNodes.RegForm_BuyFullVersion, XmlAttributes.ImagePathPressed);
				buyBtn.Text = localizer.GetString(XmlNodes.RegForm_BuyFullVersion);
				buyString = localizer.GetString(XmlNodes.BuyUrl);
				getCodeBtn.NormalSkin = localizer.GetImage(XmlNodes.RegForm_GetCode, XmlAttributes.ImagePath);
				getCodeBtn.ActiveSkin = localizer.GetImage(XmlNodes.RegForm_GetCode, XmlAttributes.ImagePathActive);
				getCodeBtn.PressedSkin = localizer.GetImage(XmlNodes.RegForm_GetCode, XmlAttributes.ImagePathPressed);
				getCodeBtn.Text = localizer.GetString(XmlNodes.RegForm_GetCode);
			
				// Enables user painting with double buffering so the skinned background is drawn
				// without flicker.
				const ControlStyles m_ControlStyle = ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer;
				SetStyle(m_ControlStyle, true);
				UpdateStyles();

				actWww.Localize(localizer);
				actPhone.Localize(localizer);
				actEmail.Localize(localizer);
				// When the web option is hidden, e-mail is checked instead, which raises its
				// CheckedChanged and shows the e-mail panel. The remaining buttons then shift one
				// slot left: phone takes e-mail's place and e-mail takes internet's.
				if(HMHelper.ItemIsVisible( XmlNodes.RegForm_ActivateByWeb) == false)
				{
					byInternet.Visible = false;
					byEmailData.Checked = true;
					byPhoneBtn.Left = byEmailData.Left;
					byEmailData.Left = byInternet.Left;
				}
				// Hiding e-mail moves phone into e-mail's current slot. Phone is checked only when
				// web is hidden too, since otherwise internet stays checked. Example: with web and
				// e-mail both hidden, the first block puts e-mail at 12 and phone at 156; this
				// block then moves phone to 12 and checks it.
				if(HMHelper.ItemIsVisible( XmlNodes.RegForm_ActivateBy_Email) == false)
				{
					byEmailData.Visible = false;
					if(HMHelper.ItemIsVisible( XmlNodes.RegForm_ActivateByWeb) == false)
					{
						byPhoneBtn.Checked = true;
					}

					byPhoneBtn.Left = byEmailData.Left;
				}
				// Hiding phone changes neither positions nor which button is checked.
				if(HMHelper.ItemIsVisible( XmlNodes.RegForm_ActivateBy_Phone) == false)
				{
					byPhoneBtn.Visible = false;
				}
			}
			catch
			{
			}
		}

		private void ActivatedDialog_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		}

		/// <summary>
		/// Pads the native hardware id with leading zeros to at least ten digits, so 12345 becomes
		/// "0000012345". A UInt32 has at most ten decimal digits (4294967295), so the stored code
		/// is always exactly ten characters long.
		/// </summary>
		private void ActivatedDialog_Load(object sender, System.EventArgs e)
		{
			uint hardCode = MAKE_HARDWAREID();
			string tempCode = hardCode.ToString();
			for (;tempCode.Length < 10;tempCode="0" + tempCode)
			{
			}
			RegForm.hardwarecode = tempCode;			
			this.Invalidate(true);
		}

		/// <summary>
		/// CheckedChanged fires both when a radio button becomes checked and when it becomes
		/// unchecked, so each of these handlers sets its own panel's visibility from its own
		/// button's state and re-enables Register.
		/// </summary>
		private void byPhoneBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			actPhone.Visible = byPhoneBtn.Checked;
			getCodeBtn.Visible = getCodeBtn.Enabled = !byPhoneBtn.Checked;
			regBtn.Enabled = true;
		}

		private void byEmailData_CheckedChanged(object sender, System.EventArgs e)
		{
			actEmail.Visible = byEmailData.Checked;
			getCodeBtn.Visible = getCodeBtn.Enabled = byEmailData.Checked;
			regBtn.Enabled = true;
		}

		private void byInternet_CheckedChanged(object sender, System.EventArgs e)
		{
			// Calls the internet panel's SetVisibility with false before showing or hiding the
			// panel; getCodeBtn_Click calls the same method with true.
			actWww.SetVisibility(false);
			actWww.Visible = byInternet.Checked;
			getCodeBtn.Visible = getCodeBtn.Enabled = !byInternet.Checked;
			regBtn.Enabled = true;
		}

		/// <summary>
		/// Ignore gives the caller a result distinct from both OK and Cancel, and setting it closes
		/// a modal dialog.
		/// </summary>
		private void runDemoBtn_Click(object sender, System.EventArgs e)
		{
		  MessageDlg.Show(this, XmlNodes.RegForm_DemoWillRun, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		  DialogResult = DialogResult.Ignore;
		}

    /// <summary>
    /// Of the IActionNotify members implemented below, only the explicit ShowMessage overload that
    /// takes an XmlNodes key does any work: it forwards to MessageDlg. The public string overload
    /// shows nothing and returns None.
    /// </summary>
    public void ShowHint(String hint)
    {
    }

    public void SwitchView(int viewId)
    {
    }

    public void DoToolbarClick(int btn)
    {
    }

    public DialogResult ShowMessage(string msg, MessageBoxButtons btns, MessageBoxIcon icons)
    {
      return DialogResult.None;
    }

    DialogResult IActionNotify.ShowMessage(XmlNodes node, MessageBoxButtons btns, MessageBoxIcon icons)
    {
      return MessageDlg.Show(this, node, btns, icons);
    }

    public void SetButtonPush(int btn)
    {
    }

    public void HideHint()
    {
    }

		/// <summary>
		/// Runs the same steps as byEmailData_CheckedChanged, keyed on the e-mail radio button.
		/// </summary>
		private void actWww_emailSent(object sender, System.EventArgs e)
		{
			actEmail.Visible = byEmailData.Checked;
			getCodeBtn.Visible = getCodeBtn.Enabled = byEmailData.Checked;
			regBtn.Enabled = true;
		}

		private void separator1_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Reads the buy URL from the localizer on each click and starts a process with it.
		/// </summary>
		private void buyBtn_Click(object sender, System.EventArgs e)
		{
			Process proc = new Process();
			string url = localizer.GetString(XmlNodes.BuyUrl);
			ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(url);
			proc.StartInfo = psi;
			proc.Start();
		}

		/// <summary>
		/// Records the cursor's screen position as the starting point of a drag.
		/// </summary>
		private void ActivatedDialog_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Cursor = HMCursors.SizeAllCursor;
			m_prevPoint = Cursor.Position;
		}

		/// <summary>
		/// Moves the form by the cursor movement since the previous event; for example, going from
		/// (100,100) to (105,98) shifts it 5 right and 2 up. Using Cursor.Position (screen
		/// coordinates) instead of e.Location makes the child controls wired to this handler drag
		/// the form the same way.
		/// </summary>
		private void ActivatedDialog_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (! m_prevPoint.IsEmpty)
			{
				Point currPoint = Cursor.Position;

				int Offx = currPoint.X - m_prevPoint.X;
				int Offy = currPoint.Y - m_prevPoint.Y;

				Point showLocation = DesktopLocation;
				showLocation.Offset(Offx, Offy);
				DesktopLocation = showLocation;

				m_prevPoint = Cursor.Position;
			}
		}

		private void ActivatedDialog_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Cursor = HMCursors.DefaultCursor;
			m_prevPoint = Point.Empty;
		}

		private void escBtn_Enter(object sender, System.EventArgs e)
		{
		}

		private void escBtn_Leave(object sender, System.EventArgs e)
		{
		}

		private void byInternet_Leave(object sender, System.EventArgs e)
		{
		}

		private void byPhoneBtn_Leave(object sender, System.EventArgs e)
		{
		}

		private void byInternet_Enter(object sender, System.EventArgs e)
		{
		}

		private void byEmailData_Enter(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Ends the whole application, not just this dialog.
		/// </summary>
		private void closeBtn_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Clips the window to a rounded rectangle over its client area; a zero width or height is
		/// skipped.
		/// </summary>
		private void ActivatedDialog_SizeChanged(object sender, System.EventArgs e)
		{
			if (! (Width == 0 || Height == 0))
			{
				Region = NativeMethods.CreateRoundRectRgn(ClientRectangle, 10, 10);
			}
		}

		/// <summary>
		/// Stretches the background image to the form's size minus one pixel, not to the panel's
		/// own size.
		/// </summary>
		private void gradientPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(m_BackImage != null)
			{
				e.Graphics.DrawImage(m_BackImage, 0,0,Width - 1, Height - 1);
			}
		}
	}
}
