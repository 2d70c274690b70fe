/*
 * A borderless, round-cornered tool window that lists the work area's layers as thumbnails and
 * lets the user select, delete and reorder them. SetWorkArea must be called before the form loads,
 * because the Load handler reads m_workArea.HasObjects. Once attached, the work area's layer,
 * selection and mouse events rebuild the thumbnail list through FillWithItems while the window is
 * visible, and the scroll position is kept. Thumb index i and item index map to each other as
 * Count - i - 1, so the last item in Items is shown at the top. Localize replaces the skins,
 * captions and hints, and keeps the localizer for thumbnail captions.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Gui;


namespace HairMaster
{
	/// <summary>
	/// Implements ILocalizable through Localize and IRelocate through Relocate. The rounded window
	/// shape is set in OnResize.
	/// </summary>
	public class ItemsManagerDlg : FadeForm, Bradanor.HairMaster.IO.ILocalizable, IRelocate
	{
		private Bradanor.HairMaster.Gui.SkinButton layerDelBtn;
		private Bradanor.HairMaster.Gui.SkinButton closeBtn;
		private ThumbView layersView;
		private SkinButton layerFrontBtn;
		private SkinButton layerBackBtn;
		private SkinButton layerUpBtn;
		private SkinButton layerDownBtn;
		private Color color1 = Color.Empty;
		private Color color2 = Color.Empty;
		/// <summary>
		/// The work area whose Items are listed and edited. It stays null until SetWorkArea runs,
		/// and every handler below reads it.
		/// </summary>
		private WorkArea m_workArea;
		/// <summary>
		/// Saved by Localize so FillWithItems can pass it to PartInfo.ToString. It is null until
		/// the first Localize call with a non-null localizer.
		/// </summary>
		private Localizer m_localizer;
		private System.Windows.Forms.ToolTip toolTip;
		private Bradanor.HairMaster.Gui.SkinButton smallCloseBtn;
		private Bradanor.HairMaster.Gui.GradientPanel gradientPanel;
		private System.ComponentModel.IContainer components;

		public ItemsManagerDlg()
		{
			InitializeComponent();
		}



		/// <summary>
		/// Moves the event subscriptions from the previous work area to the new one, so a dialog
		/// never listens to two work areas. Passing null only detaches. Both MouseDown and MouseUp
		/// go to workArea_MouseDown, so the list is rebuilt when a button is pressed and again when
		/// it is released.
		/// </summary>
		public void SetWorkArea(Bradanor.HairMaster.Core.WorkArea workArea)
		{
			if (m_workArea != null)
			{
				// detach handler
				m_workArea.ActiveLayerChanged -= new Bradanor.HairMaster.Core.WorkArea.ActiveLayerChangedHandler(workArea_ActiveLayerChanged);
				m_workArea.LayerAdded -= new EventHandler(workArea_LayerAdded);
				m_workArea.LayerRemoved -= new EventHandler(workArea_LayerRemoved);
				m_workArea.MouseDown -= new MouseEventHandler(workArea_MouseDown);
				// MouseUp is detached with the same handler it was attached with
				// (workArea_MouseDown). Removal matches delegates by target and method, so a new
				// delegate instance still removes the old one.
				m_workArea.MouseUp -= new MouseEventHandler(workArea_MouseDown);
			}

			m_workArea = workArea;

			if (m_workArea != null)
			{
				// attach handler
				m_workArea.ActiveLayerChanged += new Bradanor.HairMaster.Core.WorkArea.ActiveLayerChangedHandler(workArea_ActiveLayerChanged);
				m_workArea.LayerAdded += new EventHandler(workArea_LayerAdded);
				m_workArea.MouseDown += new MouseEventHandler(workArea_MouseDown);
				m_workArea.MouseUp += new MouseEventHandler(workArea_MouseDown);
				m_workArea.LayerRemoved += new EventHandler(workArea_LayerRemoved);
			}
		}


		/// <summary>
		/// Besides disposing the designer components, this detaches from the work area so its event
		/// lists no longer hold a reference to this form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				if (m_workArea != null)
				{
					m_workArea.ActiveLayerChanged -= new Bradanor.HairMaster.Core.WorkArea.ActiveLayerChangedHandler(workArea_ActiveLayerChanged);
					m_workArea.LayerAdded -= new EventHandler(workArea_LayerAdded);
					m_workArea.LayerRemoved -= new EventHandler(workArea_LayerRemoved);
					m_workArea.MouseDown -= new MouseEventHandler(workArea_MouseDown);
					m_workArea.MouseUp -= new MouseEventHandler(workArea_MouseDown);
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemsManagerDlg));
			this.layerDelBtn = new Bradanor.HairMaster.Gui.SkinButton();
			this.closeBtn = new Bradanor.HairMaster.Gui.SkinButton();
			this.layerFrontBtn = new Bradanor.HairMaster.Gui.SkinButton();
			this.layerBackBtn = new Bradanor.HairMaster.Gui.SkinButton();
			this.layerUpBtn = new Bradanor.HairMaster.Gui.SkinButton();
			this.layerDownBtn = new Bradanor.HairMaster.Gui.SkinButton();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.smallCloseBtn = new Bradanor.HairMaster.Gui.SkinButton();
			this.layersView = new Bradanor.HairMaster.Gui.ThumbView();
			this.gradientPanel = new Bradanor.HairMaster.Gui.GradientPanel();
			((System.ComponentModel.ISupportInitialize)(this.layerDelBtn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.closeBtn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layerFrontBtn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layerBackBtn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layerUpBtn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layerDownBtn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.smallCloseBtn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layersView)).BeginInit();
			this.gradientPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// layerDelBtn
			// 
			this.layerDelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.layerDelBtn.BackColor = System.Drawing.Color.Transparent;
			this.layerDelBtn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.layerDelBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.layerDelBtn.ForeColor = System.Drawing.Color.White;
			this.layerDelBtn.Location = new System.Drawing.Point(1, 438);
			this.layerDelBtn.LockResize = false;
			this.layerDelBtn.Name = "layerDelBtn";
			this.layerDelBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("layerDelBtn.NormalSkin")));
			this.layerDelBtn.Size = new System.Drawing.Size(106, 30);
			this.layerDelBtn.TabIndex = 19;
			this.layerDelBtn.Text = "Delete";
			this.toolTip.SetToolTip(this.layerDelBtn, "Delete layer");
			this.layerDelBtn.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			this.layerDelBtn.UseVisualStyleBackColor = false;
			this.layerDelBtn.Click += new System.EventHandler(this.delBtn_Click);
			// 
			// closeBtn
			// 
			this.closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.closeBtn.BackColor = System.Drawing.Color.Transparent;
			this.closeBtn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.closeBtn.ForeColor = System.Drawing.Color.White;
			this.closeBtn.Location = new System.Drawing.Point(109, 438);
			this.closeBtn.LockResize = false;
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("closeBtn.NormalSkin")));
			this.closeBtn.Size = new System.Drawing.Size(95, 30);
			this.closeBtn.TabIndex = 21;
			this.closeBtn.Text = "Close";
			this.toolTip.SetToolTip(this.closeBtn, "Close");
			this.closeBtn.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			this.closeBtn.UseVisualStyleBackColor = false;
			this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
			// 
			// layerFrontBtn
			// 
			this.layerFrontBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.layerFrontBtn.BackColor = System.Drawing.Color.Transparent;
			this.layerFrontBtn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.layerFrontBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.layerFrontBtn.ForeColor = System.Drawing.Color.White;
			this.layerFrontBtn.Location = new System.Drawing.Point(1, 366);
			this.layerFrontBtn.LockResize = false;
			this.layerFrontBtn.Name = "layerFrontBtn";
			this.layerFrontBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("layerFrontBtn.NormalSkin")));
			this.layerFrontBtn.Size = new System.Drawing.Size(106, 30);
			this.layerFrontBtn.TabIndex = 22;
			this.layerFrontBtn.Text = "Front";
			this.toolTip.SetToolTip(this.layerFrontBtn, "Bring layer to front");
			this.layerFrontBtn.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			this.layerFrontBtn.UseVisualStyleBackColor = false;
			this.layerFrontBtn.Click += new System.EventHandler(this.layerFrontBtn_Click);
			// 
			// layerBackBtn
			// 
			this.layerBackBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.layerBackBtn.BackColor = System.Drawing.Color.Transparent;
			this.layerBackBtn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.layerBackBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.layerBackBtn.ForeColor = System.Drawing.Color.White;
			this.layerBackBtn.Location = new System.Drawing.Point(110, 366);
			this.layerBackBtn.LockResize = false;
			this.layerBackBtn.Name = "layerBackBtn";
			this.layerBackBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("layerBackBtn.NormalSkin")));
			this.layerBackBtn.Size = new System.Drawing.Size(95, 30);
			this.layerBackBtn.TabIndex = 23;
			this.layerBackBtn.Text = "Back";
			this.toolTip.SetToolTip(this.layerBackBtn, "Send layer to back");
			this.layerBackBtn.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			this.layerBackBtn.UseVisualStyleBackColor = false;
			this.layerBackBtn.Click += new System.EventHandler(this.layerBackBtn_Click);
			// 
			// layerUpBtn
			// 
			this.layerUpBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.layerUpBtn.BackColor = System.Drawing.Color.Transparent;
			this.layerUpBtn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.layerUpBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.layerUpBtn.ForeColor = System.Drawing.Color.White;
			this.layerUpBtn.Location = new System.Drawing.Point(1, 402);
			this.layerUpBtn.LockResize = false;
			this.layerUpBtn.Name = "layerUpBtn";
			this.layerUpBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("layerUpBtn.NormalSkin")));
			this.layerUpBtn.Size = new System.Drawing.Size(106, 30);
			this.layerUpBtn.TabIndex = 24;
			this.layerUpBtn.Text = "Up";
			this.toolTip.SetToolTip(this.layerUpBtn, "Bring layer up at one position");
			this.layerUpBtn.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			this.layerUpBtn.UseVisualStyleBackColor = false;
			this.layerUpBtn.Click += new System.EventHandler(this.layerUpBtn_Click);
			// 
			// layerDownBtn
			// 
			this.layerDownBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.layerDownBtn.BackColor = System.Drawing.Color.Transparent;
			this.layerDownBtn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.layerDownBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.layerDownBtn.ForeColor = System.Drawing.Color.White;
			this.layerDownBtn.Location = new System.Drawing.Point(110, 402);
			this.layerDownBtn.LockResize = false;
			this.layerDownBtn.Name = "layerDownBtn";
			this.layerDownBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("layerDownBtn.NormalSkin")));
			this.layerDownBtn.Size = new System.Drawing.Size(95, 30);
			this.layerDownBtn.TabIndex = 25;
			this.layerDownBtn.Text = "Down";
			this.toolTip.SetToolTip(this.layerDownBtn, "Send layer down at one position");
			this.layerDownBtn.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			this.layerDownBtn.UseVisualStyleBackColor = false;
			this.layerDownBtn.Click += new System.EventHandler(this.layerDownBtn_Click);
			// 
			// smallCloseBtn
			// 
			this.smallCloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.smallCloseBtn.BackColor = System.Drawing.Color.Transparent;
			this.smallCloseBtn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.smallCloseBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.smallCloseBtn.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(91)), ((System.Byte)(178)));
			this.smallCloseBtn.Location = new System.Drawing.Point(180, 2);
			this.smallCloseBtn.LockResize = false;
			this.smallCloseBtn.Name = "smallCloseBtn";
			this.smallCloseBtn.NormalSkin = ((System.Drawing.Image)(resources.GetObject("smallCloseBtn.NormalSkin")));
			this.smallCloseBtn.Size = new System.Drawing.Size(24, 24);
			this.smallCloseBtn.TabIndex = 27;
			this.toolTip.SetToolTip(this.smallCloseBtn, "Close");
			this.smallCloseBtn.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(64)));
			this.smallCloseBtn.UseVisualStyleBackColor = false;
			this.smallCloseBtn.Click += new System.EventHandler(this.closeBtn_Click);
			// 
			// layersView
			// 
			this.layersView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.layersView.BackColor = System.Drawing.Color.Transparent;
			this.layersView.CornerRadius = 0;
			this.layersView.EndColor = System.Drawing.Color.Transparent;
			this.layersView.FirstVisibleRow = 0;
			this.layersView.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.layersView.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(16)), ((System.Byte)(134)), ((System.Byte)(162)));
			this.layersView.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.layersView.ItemPartialVisibility = 0.7;
			this.layersView.LoadFromDirectory = false;
			this.layersView.Location = new System.Drawing.Point(0, 32);
			this.layersView.Name = "layersView";
			this.layersView.ShowHeader = true;
			this.layersView.ShowIconContainerPicture = false;
			this.layersView.Size = new System.Drawing.Size(208, 328);
			this.layersView.StartColor = System.Drawing.Color.Transparent;
			this.layersView.TabIndex = 26;
			this.layersView.ThumbBackImage = ((System.Drawing.Image)(resources.GetObject("layersView.ThumbBackImage")));
			this.layersView.ThumbsSize = Bradanor.HairMaster.Gui.ThumbView.SizeOfThumbs.Regular;
			this.layersView.ThumbTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.layersView.ThumbClick += new Bradanor.HairMaster.Gui.ThumbView.ThumbClickHandler(this.layersView_ThumbClick);
			// 
			// gradientPanel
			// 
			this.gradientPanel.Caption = null;
			this.gradientPanel.Controls.Add(this.smallCloseBtn);
			this.gradientPanel.Controls.Add(this.layersView);
			this.gradientPanel.Controls.Add(this.layerDownBtn);
			this.gradientPanel.Controls.Add(this.layerUpBtn);
			this.gradientPanel.Controls.Add(this.layerBackBtn);
			this.gradientPanel.Controls.Add(this.layerFrontBtn);
			this.gradientPanel.Controls.Add(this.closeBtn);
			this.gradientPanel.Controls.Add(this.layerDelBtn);
			this.gradientPanel.CornerRadius = 10;
			this.gradientPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gradientPanel.EndColor = System.Drawing.Color.Red;
			this.gradientPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gradientPanel.HorizontalScroll = false;
			this.gradientPanel.InnerShadow = true;
			this.gradientPanel.Location = new System.Drawing.Point(0, 0);
			this.gradientPanel.Name = "gradientPanel";
			this.gradientPanel.ShadowAnchors = System.Windows.Forms.AnchorStyles.None;
			this.gradientPanel.ShadowStyle = Bradanor.HairMaster.Gui.ShadowStyle.Outer;
			this.gradientPanel.ShowLineBorder = false;
			this.gradientPanel.ShowShadow = true;
			this.gradientPanel.Size = new System.Drawing.Size(208, 478);
			this.gradientPanel.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.gradientPanel.TabIndex = 28;
			this.gradientPanel.VerticalScroll = false;
			// 
			// ItemsManagerDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.closeBtn;
			this.ClientSize = new System.Drawing.Size(208, 478);
			this.Controls.Add(this.gradientPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ItemsManagerDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Items Manager";
			this.Load += new System.EventHandler(this.ItemsManagerDlg_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ItemsManagerDlg_Paint);
			((System.ComponentModel.ISupportInitialize)(this.layerDelBtn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.closeBtn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layerFrontBtn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layerBackBtn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layerUpBtn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layerDownBtn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.smallCloseBtn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layersView)).EndInit();
			this.gradientPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// sets localization
		/// </summary>
		/// <param name="localizer"></param>
		public void Localize(Bradanor.HairMaster.IO.Localizer localizer)
		{
			// A null localizer returns at once and leaves the current skins and texts as they are.
			try
			{
				if (localizer == null)
				{
					return;
				}
				// Stored before anything else so that later list rebuilds produce captions in this
				// localizer's language.
				m_localizer = localizer;

				layersView.Localize(localizer);
				// Both gradient colours come from the dialog's own node, one from each of its two
				// attributes.
				gradientPanel.StartColor = localizer.GetColor(XmlNodes.ItemsManagerDlg, XmlAttributes.StartColor);
				gradientPanel.EndColor = localizer.GetColor(XmlNodes.ItemsManagerDlg, XmlAttributes.EndColor);


				// The normal, hover and pressed backgrounds for every thumbnail come from one
				// node, selected by attribute.
				layersView.ThumbBackImage = localizer.GetImage(XmlNodes.ItemsManagerLayersViewThumb);
				layersView.ThumbBackActiveImage = localizer.GetImage(XmlNodes.ItemsManagerLayersViewThumb, XmlAttributes.ActiveImg);
				layersView.ThumbBackDownImage = localizer.GetImage(XmlNodes.ItemsManagerLayersViewThumb, XmlAttributes.DownImg);
				   
				

				layersView.Text = localizer.GetString(XmlNodes.ItemsManagerLayersView);
				// Each button follows the same pattern: normal, active and pressed skins, then the
				// caption and tooltip, all read from the button's own node.
				layerUpBtn.NormalSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerUpBtn);
				layerUpBtn.ActiveSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerUpBtn, XmlAttributes.ActiveImg);
				layerUpBtn.PressedSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerUpBtn, XmlAttributes.DownImg);
				layerUpBtn.Text = localizer.GetString(XmlNodes.ItemsManagerLayerUpBtn);
				toolTip.SetToolTip(layerUpBtn, localizer.GetHint(XmlNodes.ItemsManagerLayerUpBtn));

				layerDownBtn.NormalSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerDownBtn);
				layerDownBtn.ActiveSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerDownBtn, XmlAttributes.ActiveImg);
				layerDownBtn.PressedSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerDownBtn, XmlAttributes.DownImg);
				layerDownBtn.Text = localizer.GetString(XmlNodes.ItemsManagerLayerDownBtn);
				toolTip.SetToolTip(layerDownBtn, localizer.GetHint(XmlNodes.ItemsManagerLayerDownBtn));

				layerFrontBtn.NormalSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerFrontBtn);
				layerFrontBtn.ActiveSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerFrontBtn, XmlAttributes.ActiveImg);
				layerFrontBtn.PressedSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerFrontBtn, XmlAttributes.DownImg);
				layerFrontBtn.Text = localizer.GetString(XmlNodes.ItemsManagerLayerFrontBtn);
				toolTip.SetToolTip(layerFrontBtn, localizer.GetHint(XmlNodes.ItemsManagerLayerFrontBtn));

				layerBackBtn.NormalSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerBackBtn);
				layerBackBtn.ActiveSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerBackBtn, XmlAttributes.ActiveImg);
				layerBackBtn.PressedSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerBackBtn, XmlAttributes.DownImg);
				layerBackBtn.Text = localizer.GetString(XmlNodes.ItemsManagerLayerBackBtn);
				toolTip.SetToolTip(layerBackBtn, localizer.GetHint(XmlNodes.ItemsManagerLayerBackBtn));

				layerDelBtn.NormalSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerDelBtn);
				layerDelBtn.ActiveSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerDelBtn, XmlAttributes.ActiveImg);
				layerDelBtn.PressedSkin = localizer.GetImage(XmlNodes.ItemsManagerLayerDelBtn, XmlAttributes.DownImg);
				layerDelBtn.Text = localizer.GetString(XmlNodes.ItemsManagerLayerDelBtn);
				toolTip.SetToolTip(layerDelBtn, localizer.GetHint(XmlNodes.ItemsManagerLayerDelBtn));

				closeBtn.NormalSkin = localizer.GetImage(XmlNodes.ItemsManagerCloseBtn);
				closeBtn.ActiveSkin = localizer.GetImage(XmlNodes.ItemsManagerCloseBtn, XmlAttributes.ActiveImg);
				closeBtn.PressedSkin = localizer.GetImage(XmlNodes.ItemsManagerCloseBtn, XmlAttributes.DownImg);
				closeBtn.Text = localizer.GetString(XmlNodes.ItemsManagerCloseBtn);

				// The small close button uses the shared form-close images, shows no text, and
				// borrows its tooltip from the large close button's node.
				smallCloseBtn.NormalSkin = localizer.GetImage(XmlNodes.FormClose);
				smallCloseBtn.ActiveSkin = localizer.GetImage(XmlNodes.FormClose, XmlAttributes.ActiveImg);
				smallCloseBtn.PressedSkin = localizer.GetImage(XmlNodes.FormClose, XmlAttributes.DownImg);
				toolTip.SetToolTip(smallCloseBtn, localizer.GetHint(XmlNodes.ItemsManagerCloseBtn));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// Clears and rebuilds the thumbnail list from m_workArea.Items, walking from the last item
		/// to the first so that the topmost item becomes thumb 0. Items that are not a Layer get no
		/// thumbnail. An exception at any point is swallowed, and the list stays as far as it was
		/// built.
		/// </summary>
		private void FillWithItems()
		{
			try
			{
				if (m_workArea != null)
				{
					layersView.ClearItems();
					Size size = layersView.ItemSize;


					// With 5 items, item 4 is added first and becomes thumb 0, and item 0 becomes
					// thumb 4.
					for (int i = m_workArea.Items.Count - 1; i >= 0; i--)
					{
						if (m_workArea.Items[i] is Layer)
						{
							Layer layer = (m_workArea.Items[i] as Layer);

							// Each thumbnail gets its own clone of the layer's paint image. It is
							// a quarter of the item width wide and 12 pixels shorter than the item
							// height. Its caption is the localized PartInfo text, or empty when
							// the layer has none.
							layersView.AddItem(layer.PaintImage.Clone() as Image,
											   string.Empty,
											   new Size(size.Width / 4, size.Height - 12),
											   layer.PartInfo == null ? string.Empty : layer.PartInfo.ToString(m_localizer) );
							// An active layer is shown pressed. The thumb index is computed as
							// Count - i - 1, so item 4 of 5 maps to thumb 0.
							if (layer.Active)
							{
								layersView.SetItemState(m_workArea.Items.Count - i - 1,
													    ThumbItem.ThumbState.KeepDown);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

	// event receivers


		private void ItemsManagerDlg_Load(object sender, EventArgs e)
		{
			// fill with layers
			FillWithItems();

			// if empty then disable
			layersView.Enabled = layerUpBtn.Enabled = layerBackBtn.Enabled =
				layerDelBtn.Enabled = layerDownBtn.Enabled = layerFrontBtn.Enabled = m_workArea.HasObjects;
		}

		/// <summary>
		/// Rebuilds only while the window is visible. FirstVisibleRow is read before the rebuild
		/// and written back after it, so the user's scroll position survives the rebuild.
		/// </summary>
		private void workArea_MouseDown(object sender, MouseEventArgs e)
		{
			if (Visible)
			{
				int currentSlide = layersView.FirstVisibleRow;
				FillWithItems();
				layersView.FirstVisibleRow = currentSlide;
			}
		}

		/// <summary>
		/// Same refresh as the mouse handler, but it is skipped while the shared WorkArea.Instance
		/// reports a multi-selection in progress. That avoids a rebuild on every change in the
		/// middle of a selection.
		/// </summary>
		private void workArea_ActiveLayerChanged(object sender, System.EventArgs args)
		{
			if (!WorkArea.Instance.MultiSelectStarted &&
				Visible)
			{
				int currentSlide = layersView.FirstVisibleRow;
				FillWithItems();
				layersView.FirstVisibleRow = currentSlide;
			}
		}

		private void workArea_LayerAdded(object sender, EventArgs e)
		{
			if (Visible)
			{
				int currentSlide = layersView.FirstVisibleRow;
				FillWithItems();
				layersView.FirstVisibleRow = currentSlide;
			}
		}

		private void workArea_LayerRemoved(object sender, EventArgs e)
		{
			if (Visible)
			{
				int currentSlide = layersView.FirstVisibleRow;
				FillWithItems();
				layersView.FirstVisibleRow = currentSlide;
			}
		}

		/// <summary>
		/// Also wired to smallCloseBtn. Because closeBtn is the form's CancelButton, Escape reaches
		/// the same close path.
		/// </summary>
		private void closeBtn_Click(object sender, EventArgs e)
		{
			Close();
		}



		/// <summary>
		/// Toggles the clicked thumb: a pressed thumb becomes Active and its layer is deactivated,
		/// while any other non-disabled thumb is pressed and its layer activated. The thumb is
		/// mapped to an item with Count - ThumbIndex - 1, so with 5 items thumb 1 is item 3.
		/// </summary>
		private void layersView_ThumbClick(object sender, Bradanor.HairMaster.Gui.ThumbClickEventArgs args)
		{
			ThumbItem.ThumbState state = layersView.GetItemState(args.ThumbIndex);

			if (state == ThumbItem.ThumbState.Disabled)
				return;

			bool setActive = false;

			if (state == ThumbItem.ThumbState.KeepDown)
			{
				layersView.SetItemState(args.ThumbIndex, ThumbItem.ThumbState.Active);
			}
			else
			{
				layersView.SetItemState(args.ThumbIndex, ThumbItem.ThumbState.KeepDown);
				setActive = true;
			}

			int layerIndex = m_workArea.Items.Count - args.ThumbIndex - 1;

			if (m_workArea != null &&
				layerIndex >= 0 && layerIndex < m_workArea.Items.Count &&
				m_workArea.Items[layerIndex] is Layer)
			{
				Layer layerToSelect = (m_workArea.Items[layerIndex] as Layer);
				// The captured items are cleared on every click, whether the layer was selected or
				// deselected.
				layerToSelect.Active = setActive;

				if (!setActive)
				{
					m_workArea.CapturedItems.Remove(layerToSelect);
				}

				m_workArea.CapturedItems.Clear();

			// deselect other
				foreach (IWAObject obj in m_workArea.Items)
				{
					// Other layers are deactivated unless the modifier keys are exactly Control.
					// Control alone adds to the selection; Control combined with Shift counts as a
					// plain click.
					Layer layer = obj as Layer;
					if (layer != null && !layer.Equals(layerToSelect) &&
						(Control.ModifierKeys != Keys.Control) )
					{
						layer.Active = false;
					}
				}


				if (Control.ModifierKeys != Keys.Control)
				{
					// For a plain click, every thumb state is re-synced from the layers' Active
					// flags. Thumb i reads item Count - i - 1, and only Layer items are updated.
					for (int i = 0; i < layersView.ThumbsCount; i++)
					{
						IWAObject obj = m_workArea.Items[m_workArea.Items.Count - i - 1];

						if (obj is Layer)
						{
							Layer layer = (obj as Layer);

							if (layer.Active)
							{
								layersView.SetItemState(i, ThumbItem.ThumbState.KeepDown);
							}
							else
							{
								layersView.SetItemState(i, ThumbItem.ThumbState.Normal);
							}
						}
					}

				}

				// Repaints the work area so the canvas shows the new selection.
				m_workArea.Invalidate();
			}
		}

		/// <summary>
		/// Collects every active layer first and removes them afterwards, so removing an item
		/// cannot shift indices during the scan. A main layer is never removed; instead a warning
		/// is shown for each main layer that was selected. The list is then rebuilt.
		/// </summary>
		private void delBtn_Click(object sender, EventArgs e)
		{
			if (m_workArea != null)
			{
				ArrayList alLayersToDelete = new ArrayList();

				// collect layers to remove
				for (int i = 0; i < m_workArea.Items.Count; i++)
				{
					IWAObject obj = m_workArea.Items[i];
					if (obj is Layer &&
						obj.Active)
					{
						alLayersToDelete.Add(obj);
					}
				}


				for (int i = 0; i < alLayersToDelete.Count; i++)
				{
					if ((alLayersToDelete[i] as Layer).IsMainLayer)
					{
						MessageShower.ShowWarningOK(XmlNodes.ItemsManagerConfirmDelete);
					}
					else
					{
						m_workArea.RemoveLayer(alLayersToDelete[i] as Layer);
					}
				}

				FillWithItems();
			}
		}

		/// <summary>
		/// Active layers are collected from bottom to top and brought to the front in that order.
		/// The last one collected, the topmost selected layer, is therefore the last to move.
		/// </summary>
		private void layerFrontBtn_Click(object sender, EventArgs e)
		{
			if (m_workArea != null)
			{
				ArrayList alLayersToMove = new ArrayList();
				for (int i = 0; i < m_workArea.Items.Count; i++)
				{
					IWAObject obj = m_workArea.Items[i];

					if (obj is Layer &&
						obj.Active)
					{
						alLayersToMove.Add(obj);
					}
				}

				for (int i = 0; i < alLayersToMove.Count; i++)
				{
					m_workArea.BringToFront(alLayersToMove[i] as Layer);
				}
				m_workArea.Invalidate();

				// scroll slider
				int prevViewIndex = layersView.FirstVisibleRow;
				FillWithItems();
				if (alLayersToMove.Count > 0)
				{
					// View index of the topmost selected layer after the move. With 10 items and
					// that layer at index 9, the view index is 0. If the previous first row was 3,
					// the list scrolls up to row 0; otherwise the previous row is kept.
					int layerViewIndexFirstMovedLayer = m_workArea.Items.Count - 1 - m_workArea.Items.IndexOf(alLayersToMove[alLayersToMove.Count - 1] as Layer);
					if (prevViewIndex > layerViewIndexFirstMovedLayer)
					{
						layersView.FirstVisibleRow = layerViewIndexFirstMovedLayer;
					}
					else
						layersView.FirstVisibleRow = prevViewIndex;
				}
			}
		}

		/// <summary>
		/// Active layers are collected from top to bottom and sent to the back in that order, so
		/// the lowest selected layer is handled last.
		/// </summary>
		private void layerBackBtn_Click(object sender, EventArgs e)
		{
			if (m_workArea != null)
			{
				ArrayList alLayersToMove = new ArrayList();
				for (int i = m_workArea.Items.Count - 1; i >= 0; i--)
				{
					IWAObject obj = m_workArea.Items[i];

					if (obj is Layer &&
						obj.Active)
					{
						alLayersToMove.Add(m_workArea.Items[i]);
					}
				}

				for (int i = 0; i < alLayersToMove.Count; i++)
				{
					m_workArea.SendToBack(alLayersToMove[i] as Layer);
				}
				m_workArea.Invalidate();

				// scroll slider
				int prevViewIndex = layersView.FirstVisibleRow;
				FillWithItems();
				if (alLayersToMove.Count > 0)
				{
					// Here there is no -1, so the value is one past the layer's view index. With
					// 10 items, the layer at index 0 and 4 visible rows, the value is 10 and the
					// target first row is 6. That shows rows 6 to 9, which include the bottom
					// thumb, and the list only scrolls when the previous first row was below 6.
					int layerViewIndexFirstMovedLayer = m_workArea.Items.Count - m_workArea.Items.IndexOf(alLayersToMove[alLayersToMove.Count - 1] as Layer);
					if (prevViewIndex < (layerViewIndexFirstMovedLayer - layersView.VisibleRows))
					{
						layersView.FirstVisibleRow = layerViewIndexFirstMovedLayer - layersView.VisibleRows;
					}
					else
						layersView.FirstVisibleRow = prevViewIndex;
				}
			}
		}

		/// <summary>
		/// Active layers are collected from bottom to top, then raised one step each starting from
		/// the topmost selected layer. The scroll check then uses that topmost layer, computed in
		/// the same way as in the front handler.
		/// </summary>
		private void layerUpBtn_Click(object sender, EventArgs e)
		{
			if (m_workArea != null)
			{
				ArrayList alLayersToMove = new ArrayList();
				for (int i = 0; i < m_workArea.Items.Count; i++)
				{
					IWAObject obj = m_workArea.Items[i];

					if (obj is Layer &&
						obj.Active)
					{
						alLayersToMove.Add(m_workArea.Items[i]);
					}
				}


				for (int i = alLayersToMove.Count - 1; i >= 0; i--)
				{
					m_workArea.BringToFrontOnePosition(alLayersToMove[i] as Layer);
				}
				m_workArea.Invalidate();

				// scroll slider
				int prevViewIndex = layersView.FirstVisibleRow;
				FillWithItems();
				if (alLayersToMove.Count > 0)
				{
					int layerViewIndexFirstMovedLayer = m_workArea.Items.Count - 1 - m_workArea.Items.IndexOf(alLayersToMove[alLayersToMove.Count - 1] as Layer);
					if (prevViewIndex > layerViewIndexFirstMovedLayer)
					{
						layersView.FirstVisibleRow = layerViewIndexFirstMovedLayer;
					}
					else
						layersView.FirstVisibleRow = prevViewIndex;
				}
			}
		}

		/// <summary>
		/// Active layers are collected from bottom to top and each is lowered one step, starting
		/// with the lowest.
		/// </summary>
		private void layerDownBtn_Click(object sender, EventArgs e)
		{
			if (m_workArea != null)
			{
				ArrayList alLayersToMove = new ArrayList();
				for (int i = 0; i < m_workArea.Items.Count; i++)
				{
					IWAObject obj = m_workArea.Items[i];

					if (obj is Layer &&
						obj.Active)
					{
						alLayersToMove.Add(m_workArea.Items[i]);
					}
				}

				for (int i = 0; i < alLayersToMove.Count; i++)
				{
					m_workArea.SendToBackOnePosition(alLayersToMove[i] as Layer);
				}
				m_workArea.Invalidate();

				// scroll slider
				int prevViewIndex = layersView.FirstVisibleRow;
				FillWithItems();
				if (alLayersToMove.Count > 0)
				{
					// Uses the first layer collected, the lowest selected one, with the same
					// one-past-the-index arithmetic as the back handler.
					int layerViewIndexFirstMovedLayer = m_workArea.Items.Count - m_workArea.Items.IndexOf(alLayersToMove[0] as Layer);
					if (prevViewIndex < (layerViewIndexFirstMovedLayer - layersView.VisibleRows))
					{
						layersView.FirstVisibleRow = layerViewIndexFirstMovedLayer - layersView.VisibleRows;
					}
					else
						layersView.FirstVisibleRow = prevViewIndex;
				}
			}
		}

		#region sizing, per pixel shaping

		/// <summary>
		/// Clips the window to a rounded rectangle with 10-pixel corners, matching the gradient
		/// panel's CornerRadius, and skips a zero-sized window. The managed Region is built from
		/// the GDI handle, the handle is then released, and the previous Region is disposed after
		/// it has been replaced.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if (Width != 0 && Height != 0)
			{
				IntPtr ir = Bradanor.HairMaster.Core.NativeMethods.CreateRoundRectRgn(0, 0, Width, Height, 10, 10);
				Region old = Region;
				Region = Region.FromHrgn(ir);
				Region.ReleaseHrgn(ir);
				if (old != null)
					old.Dispose();
			}

			base.OnResize (e);
		}

		#endregion

		private void ItemsManagerDlg_Paint(object sender, System.Windows.Forms.PaintEventArgs pe)
		{
		}	

		#region IRelocate Members

		/// <summary>
		/// Places the window so that its bottom-right corner sits at the bottom-right of
		/// WorkArea.Instance's parent, shifted by SetGetPosition. With Right 1000, Bottom 800, size
		/// 208×478 and an offset of (-10, -20), the location is (782, 302).
		/// </summary>
		public void Relocate(MousePositionEventArg e)
		{
			Location = new Point(e.SetGetPosition.X + (WorkArea.Instance.Parent.Right - Width),
								 e.SetGetPosition.Y + WorkArea.Instance.Parent.Bottom - Height);			
		}
		#endregion
	}
}
