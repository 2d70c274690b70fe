/*
 * Applies the current language file, through the shared localizer, to the main window: it loads
 * images, texts, hints, colours, fonts and sizes, and it hides whatever the helper marks as not
 * visible. The same partial class also handles the window's own chrome. That covers the close,
 * minimize and maximize buttons and the drag-resize grip, whose drag state lives in m_thisResize
 * and m_prevLeftClick between mouse events. It also handles the social-network buttons, which open
 * an address read from the language file. The rest are snapshot handlers and layer-order menu
 * items, each of which works on workArea. Localize builds the toolbar image lists by button
 * position first, and it takes hidden buttons off only after all lists are filled.
 */
namespace HairMaster
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Collections;
	using Bradanor.HairMaster.IO;
	using Bradanor.HairMaster.Gui;
	using Bradanor.HairMaster.Core;
	using Bradanor.HairMaster.Panels;
	using Bradanor.HairMaster.Tools;

	/// <summary>
	/// Основное приложение.
	/// </summary>
	public partial class HairMasterWnd : FadeForm, IActionNotify, IMessageFilter, IWizardSheet
	{
		/// <summary>
		/// Локализация интерфейса
		/// </summary>
		public void Localize()
		{
			// Any exception past the icon step is shown as a message, and it skips every
			// localization step that follows, so the window can end up partly localized.
			try
			{
				// загрузка иконки в заголовок окна
				try
				{
					// The icon step has its own empty catch, so a bad or missing icon never stops
					// the rest of the localization.
					Icon icon = localizer.GetIcon(XmlNodes.OP_Icon);
					if (icon != null)
					{
						// The old icon is disposed only when a new one was found, so a language
						// file without an icon keeps the current one.
						if (base.Icon != null)
						{
							base.Icon.Dispose();
							base.Icon = null;
						}
						base.Icon = icon;
					}
				}
				catch(Exception) {}

				// локализация размещенных в приложении контролов
				workArea.Localize(localizer);
				hmToolBar.Localize(localizer);
				snapShot.Localize(localizer);

				// Only the direct children of animationPanel are visited, and only those that
				// implement ILocalizable are localized.
				foreach (Control control in this.animationPanel.Controls)
				{
					if (control is ILocalizable)
					{
						((ILocalizable) control).Localize(localizer);
					}
				}

				// Загрузка иконок панели инструментов
				hmToolBar.NormalImages.Clear();

				// Buttons to hide are only collected here and taken off after the loop, because
				// removing them inside it would shift the later buttons and break the match
				// between index and image.
				ArrayList buttons	= new ArrayList();

				// The loop walks the contiguous enum range from IN_OpenImage to IN_Paint. The
				// offset from the first member is both the button index and the image index, so
				// the third member gives index 2, which is button 2 and entry 2 in each image
				// list.
				for (XmlNodes xmlNode = XmlNodes.IN_OpenImage; xmlNode <= XmlNodes.IN_Paint; xmlNode++)
				{
					int index = (int) xmlNode - (int) XmlNodes.IN_OpenImage;
					this.hmToolBar.Buttons[index].ImageIndex = index;
					hmToolBar.NormalImages.Add(localizer.GetImage(xmlNode, XmlAttributes.Normal));
					hmToolBar.ActiveImages.Add(localizer.GetImage(xmlNode, XmlAttributes.Active));
					hmToolBar.DownImages.Add(localizer.GetImage(xmlNode, XmlAttributes.Pressed));

					// A selected image is added only when the language file supplies one, so the
					// selected list can be shorter than the normal, active and down lists.
					System.Drawing.Image img = localizer.GetImage(xmlNode, XmlAttributes.Selected);
					if (img != null)
					{
						hmToolBar.SelectedImages.Add(img);
					}
					
					if (index < hmToolBar.Buttons.Count)
					{
						hmToolBar.Buttons[index].ToolTipText = localizer.GetHint(xmlNode);
						hmToolBar.Buttons[index].Text = localizer.GetString(xmlNode);
					}
					// Скрытые изображения надо удалить с панели инструментов
					if (!HMHelper.ItemIsVisible(xmlNode))
					{
						buttons.Add(hmToolBar.Buttons[index]);
					}
				}

				// Each collected button is taken off the toolbar and also made invisible.
				while (buttons.Count > 0)
				{
					ToolBarButton btn = buttons[0] as ToolBarButton;
					buttons.RemoveAt(0);
					this.hmToolBar.Buttons.Remove(btn);
					btn.Visible = false;
				}

				// The separator image is kept in a field rather than assigned to a control here.
				m_line = localizer.GetImage(XmlNodes.IN_Separator);
				// Start and end colours are set to the same value, which gives a flat fill with no
				// gradient.
				this.gradientPanel.StartColor = this.gradientPanel.EndColor =
					localizer.GetColor(	XmlNodes.OP_Background,
										XmlAttributes.color2);

				hmToolBar.ForeColor = localizer.GetColor(	XmlNodes.OP_Toolbar,
															XmlAttributes.textColor);
				hmToolBar.Font = localizer.GetFont(XmlNodes.OP_Toolbar);
				hmToolBar.StartColor = localizer.GetColor(XmlNodes.OP_Toolbar, XmlAttributes.color1);
				hmToolBar.EndColor = localizer.GetColor(XmlNodes.OP_Toolbar, XmlAttributes.color2);
				// The window background and the toolbar mat share the window node's second colour.
				this.BackColor = toolBarMat.StartColor =
					toolBarMat.EndColor = localizer.GetColor(XmlNodes.OP_HairMasterWindow, XmlAttributes.color2);
				backBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Back);
				backBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Back, XmlAttributes.Active);
				backBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Back, XmlAttributes.Pressed);
				backBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_Back, XmlAttributes.Disabled);
				backBtn.Text = localizer.GetString(XmlNodes.IN_Back);
				this.toolTip.SetToolTip(backBtn, localizer.GetHint(XmlNodes.IN_Back));

				nextBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Next);
				nextBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Next, XmlAttributes.Active);
				nextBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Next, XmlAttributes.Pressed);
				nextBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_Next, XmlAttributes.Disabled);
				nextBtn.Text = localizer.GetString(XmlNodes.IN_Next);
				this.toolTip.SetToolTip(nextBtn, localizer.GetHint(XmlNodes.IN_Next));

				// Размер кнопок панели инструментов
				object width = localizer.GetAttribute(XmlNodes.OP_Toolbar, XmlAttributes.width);
				object height = localizer.GetAttribute(XmlNodes.OP_Toolbar, XmlAttributes.height);
				this.hmToolBar.ButtonSize = 
					new System.Drawing.Size(width != null ? Convert.ToInt32(width) : this.hmToolBar.ButtonSize.Width,
											height != null ? Convert.ToInt32(height) : this.hmToolBar.ButtonSize.Height);
				hmToolBar.LogoImage = localizer.GetImage(XmlNodes.OP_Logo);

				// The text is cleared on the caption buttons, so only their skins are drawn.
				this.minimizeBtn.Text = String.Empty;
				this.minimizeBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Minimize, XmlAttributes.Normal);
				this.minimizeBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Minimize, XmlAttributes.Active);
				this.minimizeBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Minimize, XmlAttributes.Pressed);
				this.maximizeBtn.Text = String.Empty;

				this.maximizeBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Maximize, XmlAttributes.Normal);
				this.maximizeBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Maximize, XmlAttributes.Active);
				this.maximizeBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Maximize, XmlAttributes.Pressed);
				this.closeBtn.Text = String.Empty;
				this.closeBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Close, XmlAttributes.Normal);
				this.closeBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Close, XmlAttributes.Active);
				this.closeBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Close, XmlAttributes.Pressed);

				// Кнопки навигации по окнам
				layersBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_LayersBtn, XmlAttributes.Normal);
				layersBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_LayersBtn, XmlAttributes.Active);
				layersBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_LayersBtn, XmlAttributes.Pressed);
				layersBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_LayersBtn, XmlAttributes.Disabled);
				snapShotBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_SnapShotBtn);
				snapShotBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_SnapShotBtn, XmlAttributes.Active);
				snapShotBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_SnapShotBtn, XmlAttributes.Pressed);
				snapShotBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_SnapShotBtn, XmlAttributes.Disabled);

				// Кнопки социальных сетей
				snapShot.Cursor = HMCursors.DefaultCursor;

				// A network button is skinned only when its item is visible and is hidden
				// otherwise. The first network's separator picture is hidden together with its
				// button.
				if (HMHelper.ItemIsVisible(XmlNodes.OP_Facebook))
				{
					facebookBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Facebook);
					facebookBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Facebook, XmlAttributes.Active);
					facebookBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Facebook, XmlAttributes.Pressed);
					facebookBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_Facebook, XmlAttributes.Disabled);
					toolTip.SetToolTip(this.facebookBtn, localizer.GetHint(XmlNodes.IN_Facebook));
				}
				else
					facebookBtn.Visible = pictureSeparator1.Visible = false;

				if (HMHelper.ItemIsVisible(XmlNodes.OP_Picasa))
				{
					picasaBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Picasa);
					picasaBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Picasa, XmlAttributes.Active);
					picasaBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Picasa, XmlAttributes.Pressed);
					picasaBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_Picasa, XmlAttributes.Disabled);
					toolTip.SetToolTip(this.picasaBtn, localizer.GetHint(XmlNodes.IN_Picasa));
				}
				else
					picasaBtn.Visible = false;

				if (HMHelper.ItemIsVisible(XmlNodes.OP_Twitter))
				{
					twitterBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Twitter);
					twitterBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Twitter, XmlAttributes.Active);
					twitterBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Twitter, XmlAttributes.Pressed);
					twitterBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_Twitter, XmlAttributes.Disabled);
					toolTip.SetToolTip(this.twitterBtn, localizer.GetHint(XmlNodes.IN_Twitter));
				}
				else
					twitterBtn.Visible = false;

				this.moveBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Move);
				this.moveBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Move, XmlAttributes.Active);
				this.moveBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Move, XmlAttributes.Pressed);
				this.moveBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_Move, XmlAttributes.Disabled);
				this.centerBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Center);
				this.centerBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Center, XmlAttributes.Active);
				this.centerBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Center, XmlAttributes.Pressed);
				this.centerBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_Center, XmlAttributes.Disabled);
				this.zoomBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Zoom);
				this.zoomBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Zoom, XmlAttributes.Active);
				this.zoomBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Zoom, XmlAttributes.Pressed);
				this.zoomBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_Zoom, XmlAttributes.Disabled);
				this.rotateBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Rotate);
				this.rotateBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Rotate, XmlAttributes.Active);
				this.rotateBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Rotate, XmlAttributes.Pressed);
				this.rotateBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_Rotate, XmlAttributes.Disabled);
				undoBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_UndoBtn);
				undoBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_UndoBtn, XmlAttributes.Active);
				undoBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_UndoBtn, XmlAttributes.Pressed);
				undoBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_UndoBtn, XmlAttributes.Disabled);
				redoBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_RedoBtn);
				redoBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_RedoBtn, XmlAttributes.Active);
				redoBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_RedoBtn, XmlAttributes.Pressed);
				redoBtn.DisabledSkin = localizer.GetImage(XmlNodes.IN_RedoBtn, XmlAttributes.Disabled);

				// Полоса прокрутки
				this.snapShot.upBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Up, XmlAttributes.Normal);
				this.snapShot.upBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Up, XmlAttributes.Active);
				this.snapShot.upBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Up ,XmlAttributes.Pressed);
				this.snapShot.downBtn.NormalSkin = localizer.GetImage(XmlNodes.IN_Down, XmlAttributes.Normal);
				this.snapShot.downBtn.ActiveSkin = localizer.GetImage(XmlNodes.IN_Down, XmlAttributes.Active);
				this.snapShot.downBtn.PressedSkin = localizer.GetImage(XmlNodes.IN_Down, XmlAttributes.Pressed);

				// The snapshot strip uses the same background colour as the gradient panel.
				this.snapShot.StartColor =
					this.snapShot.EndColor = localizer.GetColor(
					XmlNodes.OP_Background,
					XmlAttributes.color2);

				undoBtn.Text = localizer.GetString(XmlNodes.IN_UndoBtn);
				undoBtn.ForeColor = localizer.GetTextColor(XmlNodes.IN_UndoBtn);
				undoBtn.Font = localizer.GetFont(XmlNodes.IN_UndoBtn);
				redoBtn.Text = localizer.GetString(XmlNodes.IN_RedoBtn);
				redoBtn.ForeColor = localizer.GetTextColor(XmlNodes.IN_RedoBtn);
				redoBtn.Font = localizer.GetFont(XmlNodes.IN_RedoBtn);

				toolTip.SetToolTip(undoBtn, localizer.GetHint(XmlNodes.IN_UndoBtn));
				toolTip.SetToolTip(redoBtn, localizer.GetHint(XmlNodes.IN_RedoBtn));

				this.bringToFrontItem.Text = localizer.GetString(XmlNodes.MN_BringToFront);
				this.sendToBackItem.Text = localizer.GetString(XmlNodes.MN_SendToBack);
				this.bringToUpItem.Text = localizer.GetString(XmlNodes.MN_BringToUp);
				this.sendToDownItem.Text = localizer.GetString(XmlNodes.MN_SendToDown);
				this.cut.Text = localizer.GetString(XmlNodes.MN_Cut);
				this.copy.Text = localizer.GetString(XmlNodes.MN_Copy);
				this.paste.Text = localizer.GetString(XmlNodes.MN_Paste);
				this.delete.Text = localizer.GetString(XmlNodes.MN_Delete);
				this.waddToSnapShot.Text =
					this.addToSnapShot.Text = localizer.GetString(XmlNodes.MN_AddToSnapShot);
				favouriteMenu.Text = localizer.GetString(XmlNodes.MN_Favorites);

				// Свойства и настройки скрыты.
				this.propertiesMenu.Visible =
					this.separator4.Visible = false;

				this.Text = localizer.GetString(XmlNodes.OP_HairMaster);

				// Инициализация подсказок
				SwitchView(0);
				this.toolTip.SetToolTip(minimizeBtn, localizer.GetHint(XmlNodes.IN_Minimize));
				this.toolTip.SetToolTip(maximizeBtn, localizer.GetHint(XmlNodes.IN_Maximize));
				this.toolTip.SetToolTip(closeBtn, localizer.GetHint(XmlNodes.IN_Close));
				this.toolTip.SetToolTip(layersBtn, localizer.GetHint(XmlNodes.IN_LayersBtn));
				this.toolTip.SetToolTip(snapShotBtn, localizer.GetHint(XmlNodes.IN_SnapShotBtn));
				this.toolTip.SetToolTip(zoomBtn, localizer.GetHint(XmlNodes.IN_Zoom));
				this.toolTip.SetToolTip(centerBtn, localizer.GetHint(XmlNodes.IN_Center));
				this.toolTip.SetToolTip(rotateBtn, localizer.GetHint(XmlNodes.IN_Rotate));
				this.toolTip.SetToolTip(moveBtn, localizer.GetHint(XmlNodes.IN_Move));

				// Redo is placed flush against the right edge of undo, on the same top. For
				// example, undo at Left 10 and Width 60 puts redo at Left 70.
				redoBtn.Location = new System.Drawing.Point(undoBtn.Left + undoBtn.Width, undoBtn.Top);
			}
			catch (Exception ex)
			{
				MessageShower.ShowError(ex.Message);
			}
		}

		private void closeBtn_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Dragging starts only with the left button. The start point is in screen coordinates from
		/// Cursor.Position, so it does not depend on the grip's own position.
		/// </summary>
		private void areaForResize_MouseDown(object sender, MouseEventArgs e)
		{
			m_thisResize = e.Button == MouseButtons.Left;
			m_prevLeftClick = Cursor.Position;
		}

		/// <summary>
		/// Each move adds only the change since the last move, and the stored point is then
		/// updated, so the deltas never add up twice. Each dimension is clamped to MinimumSize. For
		/// example, width 800 with the cursor going from x 500 to x 520 gives width 820.
		/// </summary>
		private void areaForResize_MouseMove(object sender, MouseEventArgs e)
		{
			if (!m_thisResize)
				return;

			Point pos = Cursor.Position;
			this.Size = new Size(Math.Max(MinimumSize.Width, this.Width + pos.X - m_prevLeftClick.X),
				Math.Max(MinimumSize.Height, this.Height + pos.Y - m_prevLeftClick.Y));
			m_prevLeftClick = pos;
		}

		/// <summary>
		/// The layout is fixed only when the drag ends. The grip goes back to the bottom-right
		/// corner, the view area stretches from the toolbar mat's bottom to the snapshot strip's
		/// left edge and 3 pixels above the window bottom, and the browser takes the same bounds.
		/// </summary>
		private void areaForResize_MouseUp(object sender, MouseEventArgs e)
		{
			m_thisResize = false;
			m_prevLeftClick = Point.Empty;
			this.areaForResize.Location = new System.Drawing.Point(this.Size.Width - this.areaForResize.Size.Width,
				this.Size.Height - this.areaForResize.Size.Height);
			this.viewSwitch.Bounds =
				Rectangle.FromLTRB(this.viewSwitch.Left, this.toolBarMat.Bottom, this.snapShot.Left, this.Height - 3);
			webBrowserEx.Bounds = this.viewSwitch.Bounds;
			workArea.Invalidate();
		}

		private void gradientPanel_Paint(object sender, PaintEventArgs e)
		{
		}

		private void facebookBtn_Click(object sender, System.EventArgs e)
		{
			OpenLink(XmlNodes.IN_Facebook);
		}

		private void picasaBtn_Click(object sender, System.EventArgs e)
		{
			OpenLink(XmlNodes.IN_Picasa);
		}

		private void twitterBtn_Click(object sender, System.EventArgs e)
		{
			OpenLink(XmlNodes.IN_Twitter);
		}

		/// <summary>
		/// Opens the address the language file names for a network's button.
		/// </summary>
		private void OpenLink(XmlNodes node)
		{
			try
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(
					localizer.GetAttribute(node, XmlAttributes.Value).ToString()));
			}
			catch (Exception ex)
			{
				MessageShower.ShowError(ex.Message);
			}
		}

		private void minimizeBtn_Click(object sender, System.EventArgs e)
		{
			this.WindowState = FormWindowState.Minimized;
		}

		/// <summary>
		/// Maximize works as a toggle keyed on the primary screen's working-area size. Any other
		/// size fills the working area and hides the grip. A size equal to it shrinks the window to
		/// MinimumSize, not to the size it had before, and shows the grip again.
		/// </summary>
		private void maximizeBtn_Click(object sender, System.EventArgs e)
		{
			Size screenSize = Screen.PrimaryScreen.WorkingArea.Size;
			if (this.Size != screenSize)
			{
				areaForResize.Visible = false;
				this.Location = Screen.PrimaryScreen.WorkingArea.Location;
				this.Size = screenSize;
				this.viewSwitch.Bounds =
					Rectangle.FromLTRB(this.viewSwitch.Left, this.toolBarMat.Bottom, this.snapShot.Left, this.Height - 3);
				webBrowserEx.Bounds = this.viewSwitch.Bounds;

				workArea.Invalidate();
				hmToolBar.ButtonSpacing = 20;
				this.Refresh();

				// After the layout changes, the styling thumbs are reloaded, the crop box is
				// reselected and the active items are re-centred so they fit the new work-area
				// size.
				if( workArea.m_stylingIsVisible)
				{
					GroupsPanel.Instance.ReloadThumbs();
				}
				if( workArea.HasLayers && workArea.m_cropBoxIsVisible)
				{
					workArea.SelectedCropBox(true);
				}
				if( workArea.HasActiveLayer)
				{
					workArea.CenterItems();
				}
				this.Refresh();
			}
			else
			{
				hmToolBar.ButtonSpacing = 20;
				this.Size = MinimumSize;
				this.viewSwitch.Bounds =
					Rectangle.FromLTRB(this.viewSwitch.Left, this.toolBarMat.Bottom, this.snapShot.Left, this.Height - 3);
				webBrowserEx.Bounds = this.viewSwitch.Bounds;

				workArea.Invalidate();
				this.areaForResize.Visible = true;
				this.areaForResize.Location = new System.Drawing.Point(this.Size.Width - this.areaForResize.Size.Width,
					this.Size.Height - this.areaForResize.Size.Height);
				this.Refresh();
				if( workArea.m_stylingIsVisible)
				{
					GroupsPanel.Instance.ReloadThumbs();
				}
				if( workArea.HasLayers && workArea.m_cropBoxIsVisible)
				{
					workArea.SelectedCropBox(true);
				}
				if( workArea.HasActiveLayer)
				{
					workArea.CenterItems();
				}
				this.Refresh();
			}
			// The argument carries the window's new location to each owned dialog.
			MousePositionEventArg args = new MousePositionEventArg();
			args.SetGetPosition = this.Location;
			// Only owned dialogs of the listed types are relocated, and any other owned form stays
			// where it is.
			foreach(Form f in this.OwnedForms)
			{
				if( f is PartFilterDlg)
				{
					(f as PartFilterDlg).Relocate(args);
				}
				if( f is RotateDlg)
				{
					(f as RotateDlg).Relocate(args);
				}
				if( f is PartDlg)
				{
					(f as PartDlg).Relocate(args);
				}
				if( f is ItemsManagerDlg)
				{
					(f as ItemsManagerDlg).Relocate(args);
				}

				if( f is ColourerDlg)
				{
					(f as ColourerDlg).Relocate(args);
				}

				if( f is HairPropertiesDlg)
				{
					(f as HairPropertiesDlg).Relocate(args);
				}
			}
		}

		/// <summary>
		/// Обработка выбора изображения в SnapShot
		/// </summary>
		private void snapShot_SnapShotClick(object sender, SnapShotEventArgs args)
		{
			DialogResult dr;

			dr = MessageShower.ShowConfirmYesNo1(localizer.GetString(XmlNodes.MS_ChangeCurrentImage));
			if( dr == DialogResult.Yes)
			{
				if(args.WorkAreaInfo != null)
				{
					// The current file name is copied into the snapshot info before loading, so
					// the loaded state keeps the image file that is open now.
					args.WorkAreaInfo.m_strFileName = workArea.WorkAreaInfo.m_strFileName;
					workArea.LoadFromWorkAreaInfo(args.WorkAreaInfo, false);
					ColourerDlg frm = null;
					// If more than one colour dialog is owned, only the last one found is closed.
					foreach(Form f in this.OwnedForms)
					{
						if( f is ColourerDlg)
						{
							frm = f as ColourerDlg;
						}
					}
					if( frm != null)
						frm.Close();

					workArea.DeleteKey();
				}
			}
		}

		/// <summary>
		/// The work-area info is refreshed first, so the snapshot stores the current state rather
		/// than a stale one.
		/// </summary>
		private void workArea_AddToSnapShotClick(object sender, EventArgs args)
		{
			workArea.UpdateWorkAreaInfo();
			snapShot.AddSnapshot(workArea.WorkAreaInfo, true);
		}

		/// <summary>
		/// The layer menu commands do nothing when there is no active layer.
		/// </summary>
		private void bringToFrontItem_Click(object sender, EventArgs e)
		{
			if( workArea.HasActiveLayer)
				workArea.BringToFront(workArea.ActiveLayer);
		}

		private void sendToBackItem_Click(object sender, EventArgs e)
		{
			if( workArea.HasActiveLayer)
				workArea.SendToBack(workArea.ActiveLayer);
		}

		/// <summary>
		/// All active layers are collected in item order and then moved up one position each,
		/// starting from the last collected.
		/// </summary>
		private void bringToUpItem_Click(object sender, EventArgs e)
		{
			ArrayList selectedLayers = new ArrayList();
			for (int i = 0; i < workArea.Items.Count; i++)
			{
				IWAObject obj = workArea.Items[i];
				if( obj is Layer && obj.Active)
				{
					selectedLayers.Add(workArea.Items[i]);
				}
			}

			for(int i = selectedLayers.Count - 1; i>=0; i--)
			{
				workArea.BringToFrontOnePosition(selectedLayers[i] as Layer);
			}
			workArea.Invalidate();
		}

		/// <summary>
		/// Unlike moving up, the active layers are moved down one position each in collected order,
		/// from first to last. The work area is repainted once after all of them have moved.
		/// </summary>
		private void sendToDownItem_Click(object sender, EventArgs e)
		{
			ArrayList selectedLayers = new ArrayList();

			for (int i = 0; i < workArea.Items.Count; i++)
			{
				IWAObject obj = workArea.Items[i];
				if( obj is Layer && obj.Active)
				{
					selectedLayers.Add(obj);
				}
			}

			for(int i = 0; i < selectedLayers.Count; i++)
			{
				workArea.SendToBackOnePosition(selectedLayers[i] as Layer);
			}
			workArea.Invalidate();
		}
	}
}
