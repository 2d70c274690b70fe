/*
 * Switches the main window between its edit, face, info, web and preview panels, and handles the
 * work area's context menus, clipboard, snapshots and scroll bars. SwitchView shows one panel,
 * hides the others and then recomputes the toolbar button states from the work area. The web view
 * goes through ShowPage and LoadHTML, and the browser's Tag is set to "Loaded" as a marker that
 * content is in place. Snapshots live in the snapshot panel: they are copied into WorkAreaInfo
 * only between the BeginSerialize and EndSerialize events, and moved back out when a project
 * loads. The scroll bars and the work area are linked by a linear mapping, applied in one
 * direction by AlignScrolls and in the other by the PositionChanging handlers.
 */
using System;
using System.Drawing;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Collections;
using System.Xml;


using Bradanor.HairMaster.Gui;

using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Panels;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Print;

namespace HairMaster
{
	public partial class HairMasterWnd : FadeForm, IActionNotify, IMessageFilter, IWizardSheet
	{
		/// <summary>
		/// Shows the panel for viewId (0 edit, 1 face open, 2 info, 3 web, 4 preview) and then
		/// resets the shared button states; any other id changes only the button states. Layout is
		/// suspended for the whole switch and resumed at the end, so the bounds changes are laid
		/// out once.
		/// </summary>
		public void SwitchView(int viewId)
		{
			this.viewSwitch.SuspendLayout();
			// Case 1 reads UPFaceDlg.Instance without a null check, so the face dialog is created
			// here, owned by this form, before the switch runs.
			if (UPFaceDlg.Instance == null)
			{
				UPFaceDlg tmpDlg = new UPFaceDlg();
				tmpDlg.Owner = this;
			}

			switch(viewId)
			{
				case 0:	// edit
					this.viewSwitch.Bounds = 
						Rectangle.FromLTRB(viewSwitch.Left, this.toolBarMat.Bottom, this.snapShot.Left, this.Height - 3);
					this.workArea.Show();
					this.workArea.BringToFront();
					this.upInfo.Hide();
					this.wizPrintTemplatesPreview.Hide();
					this.webBrowserEx.Hide();
					if (UPFaceDlg.Instance != null)
						UPFaceDlg.Instance.Hide();
					this.centerBtn.Enabled = zoomBtn.Enabled = this.workArea.HasObjects && this.workArea.Visible;
					break;
				case 1:	// face open
					this.viewSwitch.Bounds = 
						Rectangle.FromLTRB(viewSwitch.Left, this.toolBarMat.Bottom, this.snapShot.Left, this.Height - 3);
					this.workArea.Show();
					this.workArea.BringToFront();
					this.upInfo.Hide();
					this.wizPrintTemplatesPreview.Hide();
					this.webBrowserEx.Hide();
					// Anchors the face dialog's bottom-left corner to the bottom-left corner of
					// the work area's parent.
					UPFaceDlg.Instance.Location = new Point(this.workArea.Parent.Left, this.workArea.Parent.Bottom - UPFaceDlg.Instance.Height);
					this.centerBtn.Enabled = this.zoomBtn.Enabled = true;
					break;
				case 2:	// info
					this.workArea.Hide();
					this.wizPrintTemplatesPreview.Hide();
					this.webBrowserEx.Hide();

					this.viewSwitch.Bounds = Rectangle.FromLTRB(viewSwitch.Left, this.toolBarMat.Bottom, 
						this.snapShot.Left, this.Height - 3);
					this.upInfo.Location = new Point(0, 0);
					this.upInfo.Size = new Size(this.snapShot.Left - this.viewSwitch.Left, 
						this.Height - 3 - this.toolBarMat.Bottom);
					this.upInfo.Show();
					this.upInfo.BringToFront();
					if (UPFaceDlg.Instance != null)
						UPFaceDlg.Instance.Hide();
					this.centerBtn.Enabled = zoomBtn.Enabled = false;
					break;
				case 3:	// web
					this.workArea.Hide();
					this.wizPrintTemplatesPreview.Hide();
					this.upInfo.Hide();
					this.viewSwitch.Bounds = Rectangle.FromLTRB(viewSwitch.Left, this.toolBarMat.Bottom, 
						this.snapShot.Left, this.Height - 3);
					this.webBrowserEx.Bounds = this.viewSwitch.Bounds;
					this.webBrowserEx.Show();
					this.webBrowserEx.BringToFront();
					// The return value of ShowPage is ignored here; the web panel is shown whether
					// a remote page, the local page or nothing was loaded.
					ShowPage();
					if (UPFaceDlg.Instance != null)
						UPFaceDlg.Instance.Hide();
					break;
				case 4:	// preview
					this.workArea.Hide();
					this.upInfo.Hide();
					this.webBrowserEx.Hide();
					this.viewSwitch.Bounds = Rectangle.FromLTRB(viewSwitch.Left, this.toolBarMat.Bottom, 
						this.snapShot.Left, this.Height - 3);
					this.wizPrintTemplatesPreview.Show();
					this.wizPrintTemplatesPreview.BringToFront();
					if (UPFaceDlg.Instance != null)
						UPFaceDlg.Instance.Hide();
					this.centerBtn.Enabled = zoomBtn.Enabled = false;
					break;
			}

			// This runs after the switch and reassigns centerBtn and zoomBtn, so their final state
			// comes from this expression and not from the per-case assignments. The tools are
			// enabled only when the work area is visible, has objects and has aligned contours.
			this.rotateBtn.Enabled = this.moveBtn.Enabled = 
				this.snapShotBtn.Enabled = this.layersBtn.Enabled = this.rotateBtn.Enabled =
				vScrollBar.Enabled = hScrollBar.Enabled = 
				this.centerBtn.Enabled = zoomBtn.Enabled = this.workArea.HasObjects && this.workArea.Visible && this.workArea.ContoursAligned;

			// The sharing buttons are enabled only while the work area is visible and IsLoading is
			// true.
			this.facebookBtn.Enabled = this.picasaBtn.Enabled = this.twitterBtn.Enabled = this.workArea.Visible && this.workArea.IsLoading;

			this.undoBtn.Enabled = this.workArea.CanUndo;
			this.redoBtn.Enabled = this.workArea.CanRedo;

			this.viewSwitch.ResumeLayout(true);
		}

		/// <summary>
		/// Returns true only when a remote URL from the preferences was navigated to; a local page,
		/// a missing preferences instance and any exception all give false. Exceptions are
		/// swallowed, so a malformed preferences node leaves the browser unchanged.
		/// </summary>
		private bool ShowPage()
		{
			if (Preferencer.Instance != null)
			{
				XmlNodeList list = Preferencer.Instance.GetElementsByTagName("Links");
				XmlAttribute attr = null;
				try
				{
					// With no Links element, the fallback page from LoadHTML is used.
					if (list.Count == 0)
					{
						LoadHTML();
						return false;
					}
					XmlNode node = list[0];
					if (node.Attributes != null)
						attr = node.Attributes["Value"];
					{
						//check accessible URL
						if (attr.Value.Trim().ToUpper() == "ENABLE")
						{
							// Each Url element is a candidate page, and its Value attribute holds
							// the address.
							list = Preferencer.Instance.GetElementsByTagName("Url");
							if (list.Count > 0)
							{
								// The index runs from 0 to list.Count inclusive, and list.Count
								// means "load the local page". For example, with three Url nodes,
								// index 3 loads the local page.
								int randomIndex = 0;

								// The random-links switch is read from the Localizer strings, not
								// from the preferences. When it is off, only the first URL is
								// tried: it is used if reachable, and otherwise the index is set
								// to list.Count so the local page loads.
								if (Localizer.Instance.GetString(XmlNodes.RandomLinks).Trim().ToUpper() != "ENABLE")
								{
									if (HMHelper.InternetConnectionIsExist(list[0].Attributes["Value"].Value))
									{
										randomIndex = 0;
									}
									else
									{
										randomIndex = list.Count;
									}
								}
								else
								{
									Random rnd = new Random((int)DateTime.Now.Ticks);
									// Next(list.Count + 1) can return list.Count, so the local
									// page is picked about as often as any single URL.
									randomIndex = rnd.Next(list.Count + 1);
								}

								if (randomIndex >= 0)
								{
									if (randomIndex < list.Count)
									{
										node = list[randomIndex];
										if (HMHelper.InternetConnectionIsExist(node.Attributes["Value"].Value))
										{
											// The Tag is set before navigating, so the
											// DocumentComplete handler does not append the local
											// HTML on top of the remote page.
											this.webBrowserEx.Tag = "Loaded";
											this.webBrowserEx.Navigate(node.Attributes["Value"].Value);
											this.webBrowserEx.Update();
											return true;
										}
										else
											LoadHTML();
									}

									if (randomIndex == list.Count) // load local
									{									
										LoadHTML();
									}
								}
							}
						}
						else
							LoadHTML();
					}
				}
				catch (Exception)
				{
				}
			}

			return false;
		}

		/// <summary>
		/// Prefers the SelectedURL preference when it is set and reachable. Otherwise it navigates
		/// to the HTMLPath file under CurrentDir, if that file exists. Only the file branch sets
		/// the Tag, so after a SelectedURL navigation the Tag can still be null when
		/// DocumentComplete runs.
		/// </summary>
		private void LoadHTML()
		{
			object val = Preferencer.Instance.GetAttribute(XmlNodes.SelectedURL, XmlAttributes.Value);
			if (val != null && !String.IsNullOrEmpty(val.ToString()) && HMHelper.InternetConnectionIsExist(val.ToString()))
			{
				this.webBrowserEx.Navigate(val.ToString());
			}
			else
			{
				object hpath = Preferencer.Instance.GetAttribute(XmlNodes.HTMLPath, XmlAttributes.Value);
				if ((hpath != null) && 
					File.Exists(Preferencer.CurrentDir + "\\" + hpath))
				{
					this.webBrowserEx.Navigate(Preferencer.CurrentDir + "\\" + hpath);
					this.webBrowserEx.Tag = "Loaded";
				}
			}
		}
		
		/// <summary>
		/// When no content has been marked as loaded yet, appends the local HTML file to the
		/// current document and then sets the Tag, so this happens at most once until the Tag is
		/// cleared. Read errors are ignored.
		/// </summary>
		private void webBrowserEx_DocumentComplete(object sender, EventArgs e)
		{
			{
				object hpath = Preferencer.Instance.GetAttribute(XmlNodes.HTMLPath, XmlAttributes.Value);
				if ((this.webBrowserEx.Tag == null) && (hpath != null) &&
					File.Exists(Preferencer.CurrentDir + "\\" + hpath))
				{
					try
					{
						using (StreamReader htmlCode = new StreamReader(Preferencer.CurrentDir + "\\" + hpath))
						{
							StringBuilder html = new StringBuilder();
							string line = String.Empty;
							// ReadLine strips line breaks and Append adds none, so the lines of
							// the file are joined with no separators.
							while ((line = htmlCode.ReadLine()) != null)
							{
								html.Append(line);
							}
							this.webBrowserEx.AppendHTML(html.ToString());
							this.webBrowserEx.Tag = "Loaded";
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}

		#region menu handlers
		/// <summary>
		/// Puts clones of all active layers on the clipboard under the custom "layerInfoFormat"
		/// format, then removes those layers from the work area.
		/// </summary>
		private void cut_Click(object sender, System.EventArgs e)
		{
			if (this.workArea.HasActiveLayer)
			{				
				ArrayList layerInfos = new ArrayList();				
				foreach (IWAObject io in this.workArea.Items)
				{
					if (io is Layer && io.Active)
						layerInfos.Add(
							((Layer)(io)).LayerInfo.Clone());
				}
				
				DataFormats.Format dataFormatFormat = 
					DataFormats.GetFormat("layerInfoFormat");

				DataObject dataObject = 
					new DataObject(dataFormatFormat.Name, layerInfos);
				Clipboard.SetDataObject(dataObject);

				// The layers to remove are collected first and removed afterwards, so RemoveLayer
				// is not called while workArea.Items is being enumerated.
				ArrayList tmp = new ArrayList();
				foreach (IWAObject io in this.workArea.Items)
				{
					if (io is Layer && io.Active)
						tmp.Add(io);
				}
				while (tmp.Count > 0)
				{
					Layer layer = tmp[0] as Layer;
					this.workArea.RemoveLayer(layer);
					tmp.Remove(layer);
				}
			}
		}

		/// <summary>
		/// Same clipboard step as cut_Click, without removing the layers; clones are stored so
		/// later edits to a layer don't change the copied data.
		/// </summary>
		private void copy_Click(object sender, System.EventArgs e)
		{
			if (this.workArea.HasActiveLayer)
			{				
				ArrayList layerInfos = new ArrayList();				
				foreach (IWAObject io in this.workArea.Items)
				{
					if (io is Layer && io.Active)
						layerInfos.Add(
							((Layer)(io)).LayerInfo.Clone());
				}
				
				DataFormats.Format dataFormatFormat = 
					DataFormats.GetFormat("layerInfoFormat");

				DataObject dataObject = 
					new DataObject(dataFormatFormat.Name, layerInfos);
				Clipboard.SetDataObject(dataObject);
			}
		}

		/// <summary>
		/// A bitmap on the clipboard becomes a new layer; otherwise layers are rebuilt from
		/// "layerInfoFormat" data. Any exception is swallowed, and the finally block always removes
		/// Outline items, even when nothing was pasted.
		/// </summary>
		private void paste_Click(object sender, System.EventArgs e)
		{
			try
			{
				IDataObject iData = Clipboard.GetDataObject();

				if (iData.GetDataPresent(DataFormats.Bitmap))
				{
					// Pasting a bitmap requires both the MyProfile and MyBeauty items; if either
					// is unavailable, the RegInfo message is shown and nothing is added.
					if (!HMHelper.ItemIsAvailable(XmlNodes.MyProfile) ||
						!HMHelper.ItemIsAvailable(XmlNodes.MyBeauty))
					{
						MessageShower.ShowInformOK(XmlNodes.RegInfo);
						return;
					}

					Image img = 
						(Image)iData.GetData(DataFormats.Bitmap);

					if (img != null)
					{
						Layer layer = new Layer(this.workArea);
						layer.BaseImage = img.Clone() as Image;
						layer.PaintImage = img;
						// Centres the image on the cursor. For example, a 200x100 image with the
						// cursor at (400,300) gives the rectangle (300,250,200,100), which
						// FromScreen then converts.
						Point displaycenter = this.workArea.PointToClient(Cursor.Position);
						layer.DisplayRectangle = this.workArea.FromScreen(
							new Rectangle(
							displaycenter.X - img.Width / 2, displaycenter.Y - img.Height / 2,
							img.Width, img.Height));
					
						this.workArea.AddLayer(layer);
					}
				}
				else
				{
					DataFormats.Format dataFormatFormat = 
						DataFormats.GetFormat("layerInfoFormat");
				
					ArrayList layerInfos = 
						(ArrayList)iData.GetData(dataFormatFormat.Name);
					if (layerInfos != null)
					{
						foreach (LayerInfo li in layerInfos)
						{
							Layer layer = Layer.FromLayerInfo(
								this.workArea, li);
							this.workArea.AddLayer(layer);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				this.workArea.RemoveItems(typeof(Outline));
			}
		}

		/// <summary>
		/// Removes every active layer through RemoveLayer(layer, true), then hands the Delete key
		/// to the work area for whatever remains active.
		/// </summary>
		private void delete_Click(object sender, System.EventArgs e)
		{
			ArrayList tmp = new ArrayList();
			IWAObject[] objects = this.workArea.ActiveObjects;
			foreach (IWAObject io in objects)
			{
				if (io.Active && io is Layer)
					tmp.Add(io);
			}
			while (tmp.Count > 0)
			{
				Layer layer = tmp[0] as Layer;
				this.workArea.RemoveLayer(layer, true);
				tmp.Remove(layer);
			}

			this.workArea.DeleteKey();
		}

		private void favouriteMenu_Click(object sender, System.EventArgs e)
		{
			if (this.workArea.HasActiveLayer)
			{
				// Toggles the active layer's favourite flag and keeps the menu check mark in step
				// with it.
				this.workArea.ActiveLayer.HasFavourite = !this.workArea.ActiveLayer.HasFavourite;
				this.favouriteMenu.Checked = this.workArea.ActiveLayer.HasFavourite;
			}
		}

		private void Properties_Click(object sender, System.EventArgs e)
		{
		}

		#endregion menu handlers

		private void addToSnapShot_Click(object sender, System.EventArgs e)
		{
			if (this.workArea.HasLayers)
			{
				// The work area info is refreshed first, so the snapshot captures the current
				// state and not the last saved one.
				workArea.UpdateWorkAreaInfo(true);
				this.snapShot.AddSnapshot(this.workArea.WorkAreaInfo, true);
			}
		}

		/// <summary>
		/// Order matters: with a layer under the cursor, every item is enabled first, and then
		/// delete, copy, cut and paste are overridden. Without a layer, only the four z-order items
		/// are disabled.
		/// </summary>
		private void workAreaMenu_Popup(object sender, System.EventArgs e)
		{
			// get the current mouse position, to open the context menu
			// at the location of the mouse-right-click.
			Point mousePos = this.workArea.PointToClient(Cursor.Position);
			
			Layer cl = this.workArea.LayerFromPoint(mousePos);
			if (cl == null) 
				bringToFrontItem.Enabled = 
				sendToBackItem.Enabled =
				this.bringToUpItem.Enabled =
				this.sendToDownItem.Enabled = false;
			else
			{
				// enable all menu items
				foreach (MenuItem mi in this.workAreaMenu.MenuItems)
				{
					mi.Enabled = true;
				}
			}

			this.delete.Enabled = this.copy.Enabled = this.cut.Enabled = 
				this.workArea.HasActiveLayer;

			IDataObject iData = Clipboard.GetDataObject();
			DataFormats.Format dataFormatFormat = 
				DataFormats.GetFormat("layerInfoFormat");
			// Paste is offered only when the clipboard holds a bitmap or layer data, which are the
			// two cases paste_Click handles.
			this.paste.Enabled = (iData != null) && 
				(iData.GetDataPresent(DataFormats.Bitmap) || 
				iData.GetDataPresent(dataFormatFormat.Name));
		}

		private void startAssistantBtn_MouseDown(object sender, MouseEventArgs e)
		{
			this.HideHint();
		}

		private void startAssistantBtn_MouseEnter(object sender, System.EventArgs e)
		{
			this.ShowHint(this.toolTip.GetToolTip(sender as Control));
		}

		private void startAssistantBtn_MouseLeave(object sender, System.EventArgs e)
		{
			this.HideHint();
		}

		/// <summary>
		/// Opens at most one items manager dialog, owned by this form. It is placed so its
		/// bottom-right corner matches the bottom-right corner of the work area's parent, offset by
		/// the form's location.
		/// </summary>
		private void layersBtn_Click(object sender, System.EventArgs e)
		{
			// find out if the items manager dialog is
			// already open. If so, don't open a new one.
			foreach (Form f in this.OwnedForms)
			{
				if (f is ItemsManagerDlg)
				{
					return;
				}
			}

			// open the form
			ItemsManagerDlg layManDlg = new ItemsManagerDlg();
			layManDlg.Owner = this;
			layManDlg.SetWorkArea(this.workArea);
			layManDlg.Location = new Point(this.Location.X + this.workArea.Parent.Right - layManDlg.Width,
				this.Location.Y + this.workArea.Parent.Bottom - layManDlg.Height);
			layManDlg.Localize(Localizer.Instance);
			layManDlg.Closed +=new EventHandler(layManDlg_Closed);
			layManDlg.Show();
		}

		private void workArea_NewProjectCreated(object sender, System.EventArgs e)
		{
			this.snapShot.ClearSnapshots();
			// Position 50 is the scroll bars' centre, and the PositionChanging mapping turns it
			// into an offset of 0.
			this.vScrollBar.Position = 50;
			this.hScrollBar.Position = 50;

			this.userProfileBtn.Enabled = this.groupsBtn.Enabled = toolsBtn.Enabled = printBtn.Enabled =
				this.workArea.ContoursAligned;

			// If any wizard page is open, DoProject is run again for the new project.
			if (this.groupsPage.Visible || toolsPage.Visible ||  this.upColorTypePage.Visible || this.upEditPage.Visible || 
				this.upUserNamePage.Visible || this.upFaceTypePage.Visible || this.markFacePage.Visible)
				DoProject();
			this.hmToolBar.Invalidate();
			this.snapShot.Tag = null;
		}

		/// <summary>
		/// Moves the snapshots stored in the loaded project into the snapshot panel, then clears
		/// them from WorkAreaInfo so they are kept only in the panel. DoEvents lets the panel
		/// repaint between additions.
		/// </summary>
		private void workArea_ProjectLoaded(object sender, System.EventArgs e)
		{
			this.snapShot.ClearSnapshots();
			Application.DoEvents();

			// add snapshots if available
			ArrayList snapshots = this.workArea.WorkAreaInfo.GetSnapShots();
			foreach(WorkAreaInfo info in snapshots)
			{
				this.snapShot.AddSnapshot(info, true);
				Application.DoEvents();
			}
			this.workArea.WorkAreaInfo.ClearSnapShots(); // remove after loaded

			if (this.workArea.ContoursAligned)
				this.snapShot.Tag = "Foto added";
			else
				this.snapShot.Tag = null;
		}

		/// <summary>
		/// Copies the panel's snapshots into WorkAreaInfo just before serialization. When the panel
		/// is empty, WorkAreaInfo is left as it is.
		/// </summary>
		private void workArea_BeginSerialize(object sender, System.EventArgs e)
		{
			if (this.workArea.WorkAreaInfo != null && this.snapShot.Items.Count > 0)
			{
				this.workArea.WorkAreaInfo.ClearSnapShots();
				this.workArea.WorkAreaInfo.LoadSnapShots(snapShot.GetSnapshots());
			}
		}

		private void workArea_EndSerialize(object sender, System.EventArgs e)
		{
			// Pairs with BeginSerialize, so the snapshots are in WorkAreaInfo only while it is
			// being serialized.
			this.workArea.WorkAreaInfo.ClearSnapShots(); // don't save to disk
		}

		/// <summary>
		/// Reuses an owned BigImageDlg if there is one, and sizes it to a thumbnail resampled with
		/// 256, 256.
		/// </summary>
		private void snapShot_ShowBigImage(object sender, ShowBigImageEventArgs sbiea)
		{
			BigImageDlg bigImgDlg = null;
			foreach(Form f in this.OwnedForms)
			{
				if (f is BigImageDlg)
				{
					bigImgDlg = f as BigImageDlg;
				}
			}
			if (bigImgDlg == null)
			{
				bigImgDlg = new BigImageDlg(BigImageDlg.TypeDialog.SB_IMAGEDLG);
				bigImgDlg.Owner = this;
			}
			bigImgDlg.BigImage = DrawHelper.GetResampleThumb(sbiea.BigImage, 256, 256);
			bigImgDlg.Size = bigImgDlg.BigImage.Size;
			
			// set the desktop location...
			int x = 0;
			int y = 0;
			
			// x coord is fixed to the left of the TBO
			x = sbiea.BindedRectangle.Location.X - bigImgDlg.Width;

			// y is depends on the working area
			y = sbiea.BindedRectangle.Location.Y - 
				(bigImgDlg.Height - sbiea.BindedRectangle.Height)/2;
			
			// Only the bottom edge is kept inside the primary screen's working area.
			if (y + bigImgDlg.Height > Screen.PrimaryScreen.WorkingArea.Height)
			{
				y = Screen.PrimaryScreen.WorkingArea.Height - bigImgDlg.Height;
			}			
			
			bigImgDlg.SetDesktopLocation(x, y);

			// show the dialog
			bigImgDlg.Show();
		}

		private void snapShot_HideBigImage(object sender, System.EventArgs e)
		{
			BigImageDlg bigImgDlg = null;
			foreach(Form f in this.OwnedForms)
			{
				if (f is BigImageDlg)
				{
					bigImgDlg = f as BigImageDlg;
				}
			}
			if (bigImgDlg != null)
			{
				// The dialog is detached from this form before it is closed.
				this.RemoveOwnedForm(bigImgDlg);
				bigImgDlg.Close();
			}
		}

		private void frontViewItem_Click(object sender, System.EventArgs e)
		{
		}

		private void sideViewItem_Click(object sender, System.EventArgs e)
		{
		}

		private void workAreaCurvesMenu_Popup(object sender, System.EventArgs e)
		{
			this.waddToSnapShot.Enabled = this.workArea.HasObjects;
		}
		
		private void markAsFotoItem_Click(object sender, System.EventArgs e)
		{
      
		}

		/// <summary>
		/// Reattaches workAreaMenu, because workArea_MouseDown clears it. The favourite item is
		/// shown only when the current group is HAIR, EYE or FACE and the active layer is hair, and
		/// its check mark mirrors HasFavourite.
		/// </summary>
		private void SetWorkAreaMenus()
		{
			bool hideToner = false;

			// ------------- analize corrent state to show/hide toner menu -------------
			this.workArea.ContextMenu = this.workAreaMenu;
			if (GroupsPanel.Instance.CurrentGroup == GroupsPanel.GroupType.HAIR ||
				GroupsPanel.Instance.CurrentGroup == GroupsPanel.GroupType.EYE ||
				GroupsPanel.Instance.CurrentGroup == GroupsPanel.GroupType.FACE)
				hideToner = true;

			if (this.workArea.HasLayers && this.workArea.HasActiveLayer)
			{
				if (hideToner)
					if (this.workArea.ActiveLayer.IsHair)
					{
						this.favouriteMenu.Visible = true;
						if (this.workArea.ActiveLayer.HasFavourite)
							this.favouriteMenu.Checked = true;
						else
							this.favouriteMenu.Checked = false;
					}
					else
						this.favouriteMenu.Visible = false;
				else
					this.favouriteMenu.Visible = false;
			}
			else
				this.favouriteMenu.Visible = false;
		}

		private void workArea_RenderModeChanged(object sender, System.EventArgs e)
		{
			// close wait dialog
			foreach (Form f in this.OwnedForms)
			{
				if (f is WaitDlg)
				{
					this.RemoveOwnedForm(f);
					f.Close();
					
					break;
				}
			}

			SetWorkAreaMenus();
		}

		private void workArea_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Clearing the context menu when the click is not a right click, or when items are
			// locked, keeps the menu from opening in those cases.
			if (e.Button == MouseButtons.Right && !this.workArea.LockItems)
			{
				SetWorkAreaMenus();
			}
			else
				this.workArea.ContextMenu = null;
		}

		private void workArea_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			SetWorkAreaMenus();
		}

		/// <summary>
		/// Inverse of the PositionChanging mapping: an offset of 0 gives position 50 and an offset
		/// of 750 gives 0. For example, an offset of 375 gives (1 - 0.5) * 50 = 25.
		/// </summary>
		private void workArea_AlignScrolls(object sender, System.EventArgs e)
		{
			// scrollbar 750==width, actual wroklevel=2000x2000
			// offset==750... 750 to 2000 wise...
			int offsetx = this.workArea.XOffsetWCenter - this.workArea.ClientRectangle.Width/2;
			int offsety = this.workArea.YOffsetWCenter - this.workArea.ClientRectangle.Height/2;

			// A non-null Tag makes the PositionChanging handlers skip scrolling, so setting the
			// position here does not scroll the work area back.
			vScrollBar.Tag = "Zoom";
			hScrollBar.Tag = "Zoom";

			hScrollBar.Position = Convert.ToInt32((1-((float)offsetx/750)) * 50);
			vScrollBar.Position = Convert.ToInt32((1-((float)offsety/750)) * 50);

			vScrollBar.Tag = null;
			hScrollBar.Tag = null;
		}

		private void workArea_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}
		
		private void hScrollBar_PositionChanging(object sender, PosChangedEventArgs args)
		{
			if(hScrollBar.Tag == null)
			{
				// Maps position 0..100 to offset 750..-750. For example, position 25 gives (1 -
				// 0.5) * 750 = 375.
				int offsetx = Convert.ToInt32((1-((float)args.Position/50)) * 750);
				this.workArea.Scroll(false, offsetx);
			}
		}

		private void vScrollBar_PositionChanging(object sender, PosChangedEventArgs args)
		{
			if(vScrollBar.Tag == null)
			{
				int offsety = Convert.ToInt32((1-((float)args.Position/50)) * 750);
				this.workArea.Scroll(true, offsety);
			}
		}

		#region Show/Hide Hints
		/// <summary>
		/// Closes any open wait dialogs before showing the message, so none stays open while the
		/// modal message box is displayed.
		/// </summary>
		public DialogResult ShowMessage(Bradanor.HairMaster.IO.XmlNodes node, MessageBoxButtons btns, MessageBoxIcon icons)
		{
			foreach(Form f in this.OwnedForms)
			{
				if (f is WaitDlg)
				{
					f.Close();
				}
			}
			return MessageDlg.Show(this, node, btns, icons);
		}

		public DialogResult ShowMessage(string msg, MessageBoxButtons btns, MessageBoxIcon icons)
		{
			foreach(Form f in this.OwnedForms)
			{
				if (f is WaitDlg)
				{
					f.Close();
				}
			}
			return MessageDlg.Show(this, msg, btns, icons);
		}

		public void ShowHint(string hint)
		{
		}

		public void HideHint()
		{
		}
		#endregion Show/Hide Hints

		public void SetButtonPush(int btn)
		{
			// btn is an index into the toolbar's Buttons collection and must be in range.
			this.hmToolBar.Buttons[btn].Pushed = true;
		}

		public void DoToolbarClick(int btn)
		{
			// The user profile button is only marked as pushed, after resetting the others. Any
			// other button goes through the normal click handler with synthesized event args.
			if (this.hmToolBar.Buttons[btn].Equals(this.userProfileBtn))
			{
				this.hmToolBar.ResetAllChecking();
				this.userProfileBtn.Pushed = true;
			}
			else
				hmToolBar_ButtonClick(this.hmToolBar, new ToolBarButtonClickEventArgs(this.hmToolBar.Buttons[btn]));
		}
	}
}
