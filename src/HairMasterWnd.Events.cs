/*
 * Handles the main window's input and UI events: keyboard shortcuts caught by an application-wide
 * message filter, files and bitmaps dropped on the work area, the external help and update
 * programs, the toolbar, and a wizard of pages shown one at a time in animationPanel.
 * HairMasterWnd_Load builds the pages in a fixed order, and each page's index is the number stored
 * in NextActivePage. The setter of NextActivePage shows that page and refreshes the Back and Next
 * buttons. The Next and Back handlers first let the visible IWizardPage veto or redirect the move.
 * Work area events recompute which buttons are enabled from HasObjects, Visible, ContoursAligned,
 * CanUndo and CanRedo.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using Microsoft.Win32;
using System.Windows.Forms;

using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Gui;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.MarshalDialogs;
using Bradanor.HairMaster.Tools;
using Bradanor.HairMaster.Makeups;
using Bradanor.HairMaster.Panels;

namespace HairMaster
{
    public partial class HairMasterWnd : FadeForm, IActionNotify, IMessageFilter, IWizardSheet 
    {

        #region message filter methods

        /// <summary>
        /// Runs for every message on this thread once Load has registered the form as a filter.
        /// Returning true swallows the message; returning false lets it reach its control. Ctrl
        /// key-downs are swallowed only for a SkinCombo. All shortcuts are acted on at key-up, so
        /// the key-down of the same key still reaches the focused control.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN)
            {
                // FromHandle gives null for a window that is not a .NET control, and the type
                // tests below are then simply false.
                Control c = Control.FromHandle(m.HWnd);
                if (c is SkinCombo && Control.ModifierKeys == Keys.Control)
                {
                    return true;
                }
            }

            if (m.Msg == WM_KEYUP)
            {
                switch ((Keys)(m.WParam.ToInt32()))
                {
                    case Keys.Delete:
                        {
                            // The Delete key-up is swallowed in every case. Only when focus is
                            // outside a text box or print control does it also trigger the delete
                            // command.
                            Control c = Control.FromHandle(m.HWnd);
                            if (!(c is TextBox) && !(c is RichTextBoxPrintCtrl))
                            {
                                delete.PerformClick();
                            }
                            return true;
                        }
                    case Keys.F1:
                        {
                            ShowHelp();
                            return true;
                        }
                    
                    case Keys.Insert:
                        {
                            // The modifier tests are exact comparisons, so Shift+Insert pastes and
                            // Ctrl+Insert copies, while Ctrl+Shift+Insert matches neither. Paste
                            // is skipped inside any TextBoxBase so the box handles it itself; the
                            // copy branch has no such test.
                            if (Control.ModifierKeys == Keys.Shift)
                            {
                                Control c = Control.FromHandle(m.HWnd);
                                if (!(c is TextBoxBase))
                                {
                                    paste.PerformClick();
                                }
                            }

                            if (Control.ModifierKeys == Keys.Control)
                            {
                                copy.PerformClick();
                            }

                            // Breaking out, rather than returning true, lets the key-up still
                            // reach the focused control.
                            break;
                        }
                    
                    case Keys.A:
                        {
                            if (Control.ModifierKeys == Keys.Control)
                            {
                                workArea.SelectAllItems();
                            }

                            break;
                        }
                    
                    case Keys.B:
                        {
                            break;
                        }
                    
                    case Keys.C:
                        {
                            if (Control.ModifierKeys == Keys.Control && !(Control.FromHandle(m.HWnd) is TextBoxBase))
                            {
                                copy.PerformClick();
                            }

                            break;
                        }
                    
                    case Keys.V:
                        {
                            if (Control.ModifierKeys == Keys.Control && !(Control.FromHandle(m.HWnd) is TextBoxBase))
                            {
                                paste.PerformClick();
                            }

                            break;
                        }
                    
                    case Keys.Z:
                        {
                            // Shift is tested before Ctrl, so Shift+Z redoes and Ctrl+Z undoes.
                            // Ctrl+Shift+Z is neither exact match and does nothing. Both are
                            // skipped while a text box has focus, so the box keeps its own undo.
                            if (Control.ModifierKeys == Keys.Shift && !(Control.FromHandle(m.HWnd) is TextBoxBase))
                            {
                                workArea.Redo();
                            }
                            else if (Control.ModifierKeys == Keys.Control && !(Control.FromHandle(m.HWnd) is TextBoxBase))
                            {
                                    workArea.Undo();							  
                            }
                            break;
                        }					
                    case Keys.S:
                        {
                            // Ctrl+S saves only when the project page reports it can save;
                            // otherwise the key is ignored.
                            if ((Control.ModifierKeys == Keys.Control) && (projectPage.CanSaveProject))
                            {
                                projectPage.SaveProject();
                            }
                            break;
                        }					
                    case Keys.O:
                        {
                            if (Control.ModifierKeys == Keys.Control)
                            {
                                projectPage.OpenProject();
                            }
                            break;
                        }
                }
            }
            return false;
        }

        #endregion message filter methods

        #region event handlers

        /// <summary>
        /// Pushes the new localized description to the first owned ScreenDlg found, then stops
        /// looking. DoEvents lets queued window messages, such as repaints, run before the handler
        /// returns.
        /// </summary>
        private void localizer_DescriptionChanged(object sender, EventArgs e)
        {
            foreach (System.Windows.Forms.Form form in this.OwnedForms)
            {
                if (form is ScreenDlg)
                {
                    ((ScreenDlg)form).Description = localizer.Description;
                    break;
                }
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Handles dropped files first and bitmaps second. An exception while loading any file
        /// shows its message and returns, so the remaining files and the bitmap branch are skipped.
        /// </summary>
        private void workArea_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                try
                {
                    foreach (string file in files)
                    {
                        // The extension is compared in upper case, so ".hpr" and ".Hpr" also load
                        // as projects. Any other file becomes a layer, except in the trial
                        // version, where each such file only shows a warning. For example,
                        // dropping a.hpr and b.jpg in the trial loads the project and warns once.
                        if (Path.GetExtension(file).ToUpper() == ".HPR")
                        {
                            workArea.LoadProject(file);
                        }
                        else if ( isTrialVersion )
                        {
                            // only one photo can be loaded in trial version
                            MessageShower.ShowWarningOK(XmlNodes.PromptNode_OnlyOneImageInTrialVersion);
                        }
                        else
                        {
                            workArea.AddLayer(file, true);
                            // Processes pending messages after each added layer, so the window can
                            // update between files of a multi-file drop.
                            Application.DoEvents();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageShower.ShowError(ex.Message);
                    return;
                }
            }

            if (e.Data.GetDataPresent(DataFormats.Bitmap))
            {
                // A dropped bitmap is accepted only when both the tattoo and the styled-hair
                // add-ons are available; if either is missing, the user is told and nothing is
                // added.
                if ( !HMHelper.ItemIsAvailable(XmlNodes.AddOnTattoo) ||
                    !HMHelper.ItemIsAvailable(XmlNodes.AddOnStyledHair) )
                {
                    MessageShower.ShowInformOK(XmlNodes.AddOnStyledHair_Tattoo_DragDrop_Disabled);
                    return;
                }
                Image b = null;
                try
                {
                    b = (Image)e.Data.GetData(DataFormats.Bitmap);
                    if (b != null)
                    {
                        Layer layer = new Layer(workArea);
                        // The layer gets its own clone of the dropped image rather than the object
                        // held by the drag data.
                        layer.BaseImage = b.Clone() as Image;
                        // e.X and e.Y are screen coordinates, so they are first made
                        // client-relative. The rectangle is then centered on the drop point and
                        // mapped into the work area's own space by FromScreen. For example, a
                        // 200x100 image dropped at client (400,300) gives the rectangle
                        // (300,250,200,100) before mapping.
                        Point p = workArea.PointToClient(new Point(e.X, e.Y));
                        layer.DisplayRectangle =
                            workArea.FromScreen(new Rectangle(
                            p.X - b.Width / 2,
                            p.Y - b.Height / 2,
                            b.Width,
                            b.Height));

                        workArea.AddLayer(layer);
                    }
                }
                catch (Exception ex)
                {
                    MessageShower.ShowError(ex.Message);
                }
            }
        }

        private void workArea_DragEnter(object sender, DragEventArgs e)
        {
            // Offering Copy only for bitmaps and file lists makes the cursor show "no drop" for
            // any other data, so DragDrop is not raised for it.
            if ((e.Data.GetDataPresent(DataFormats.Bitmap))||
                e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void DoLiveUpdate()
        {
            try
            {
                object attrValue = Preferencer.Instance.GetAttribute(XmlNodes.LiveUpdate, XmlAttributes.Path);
                if (attrValue != null)
                {
                    string path = attrValue.ToString();
  
                    string[] tokens = path.Split(new char[] { ' ' });

                    if (tokens.Length == 0)
                        return;

                    string currentDir = Path.GetDirectoryName(Application.ExecutablePath);
                    // GetDirectoryName keeps the trailing backslash for a drive root, such as
                    // "C:\". Trimming it avoids a doubled separator when the file name is
                    // appended.
                    if (currentDir.EndsWith("\\"))
                        currentDir = currentDir.Substring(0, currentDir.Length - 1);

                    string fileToLaunch = Path.IsPathRooted(tokens[0]) ? tokens[0] : currentDir + "\\" + tokens[0];

                    if (!File.Exists(fileToLaunch))
                    {
                        string msg = String.Format(localizer.GetString(XmlNodes.PromptNode_CantLaunchUpdater), fileToLaunch);                       
                        MessageShower.ShowWarningOK(msg);
                        return;
                    }

                    // The same Process object is reused between calls. An empty FileName means it
                    // was never started. Because || short-circuits, HasExited, which throws on a
                    // process that was never started, is only read after a start. A new run is
                    // started only when none is running.
                    if (liveUpdateProcess.StartInfo.FileName == String.Empty ||
                        liveUpdateProcess.HasExited)
                    {
                        liveUpdateProcess.StartInfo.FileName = fileToLaunch;
                        liveUpdateProcess.StartInfo.Arguments = String.Empty;
                        // Arguments are rebuilt from scratch on each start, so a changed
                        // preference takes effect on the next launch and arguments never pile up.
                        for (int i = 1; i < tokens.Length; i++)
                        {
                            liveUpdateProcess.StartInfo.Arguments += "\"" + Preferencer.CurrentDir +
                                 "\\" + tokens[i] + "\" ";
                        }
                        liveUpdateProcess.Start();
                    }
                    else
                    {
                        // If the updater is still running and has a main window, that window is
                        // restored and raised instead of starting a second copy.
                        if ( !liveUpdateProcess.HasExited && liveUpdateProcess.MainWindowHandle != IntPtr.Zero )
                        {
                            NativeMethods.ShowWindow(liveUpdateProcess.MainWindowHandle, NativeConsts.SW_RESTORE);
                            NativeMethods.BringWindowToTop(liveUpdateProcess.MainWindowHandle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageShower.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Works the same way as DoLiveUpdate but reads the Help preference and uses helpProcess.
        /// F1 in the message filter and the help toolbar button both come here.
        /// </summary>
        private void ShowHelp()
        {
            try
            {
                object attrValue = Preferencer.Instance.GetAttribute(XmlNodes.Help, XmlAttributes.Path);
                if (attrValue != null)
                {
                    string path = attrValue.ToString();
  
                    string[] tokens = path.Split(new char[] { ' ' });

                    if (tokens.Length == 0)
                        return;

                    string currentDir = Path.GetDirectoryName(Application.ExecutablePath);
                    if (currentDir.EndsWith("\\"))
                        currentDir = currentDir.Substring(0, currentDir.Length - 1);

                    string fileToLaunch = Path.IsPathRooted(tokens[0]) ? tokens[0] : currentDir + "\\" + tokens[0];

                    if (!File.Exists(fileToLaunch))
                    {
                        string msg = String.Format(localizer.GetString(XmlNodes.PromptNode_CantLaunchHelp), fileToLaunch);                       
                        MessageShower.ShowWarningOK(msg);
                        return;
                    }

                    if (helpProcess.StartInfo.FileName == String.Empty ||
                        helpProcess.HasExited)
                    {
                        helpProcess.StartInfo.FileName = fileToLaunch;
                        helpProcess.StartInfo.Arguments = String.Empty;
                        for (int i = 1; i < tokens.Length; i++)
                        {
                            helpProcess.StartInfo.Arguments += "\"" + Preferencer.CurrentDir +
                                 "\\" + tokens[i] + "\" ";
                        }
                        helpProcess.Start();
                    }
                    else
                    {
                        if ( !helpProcess.HasExited && helpProcess.MainWindowHandle != IntPtr.Zero )
                        {
                            NativeMethods.ShowWindow(helpProcess.MainWindowHandle, NativeConsts.SW_RESTORE);
                            NativeMethods.BringWindowToTop(helpProcess.MainWindowHandle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageShower.ShowError(ex.Message);
            }
        }

        private void snapShot_SnapShotDeleted(object sender, SnapShotItemEventArgs args)
        {
            // Removing a snapshot counts as a change to the project, so closing the window will
            // ask to save.
            workArea.SetModifiedFlag(true);
        }

        /// <summary>
        /// After the window closes, removes the temp.html file from Preferencer.CurrentDir if one
        /// exists. It then asks each helper program that this window started and that is still
        /// running to close its main window, which requests a close rather than killing it.
        /// </summary>
        private void HairMasterWnd_Closed(object sender, EventArgs e)
        {
            string currentDir = Preferencer.CurrentDir;
            if (currentDir.EndsWith("\\"))
                currentDir = currentDir.Substring(0, currentDir.Length - 1);
            
            if (File.Exists(currentDir + "\\temp.html"))
                File.Delete(currentDir + "\\temp.html");

            // The FileName test comes first for the same reason as in DoLiveUpdate: HasExited must
            // not be read on a process that was never started.
            if (liveUpdateProcess.StartInfo.FileName != String.Empty && !liveUpdateProcess.HasExited)
                liveUpdateProcess.CloseMainWindow();

            if (helpProcess.StartInfo.FileName != String.Empty && !helpProcess.HasExited)
                helpProcess.CloseMainWindow();

            GC.Collect();
        }

        private void HairMasterWnd_SizeChanged(object sender, EventArgs e)
        {
        }
        
        private void snapShotBtn_Click(object sender, EventArgs e)
        {
            // The toolbar button only forwards to the add-to-snapshot command, so that command's
            // Enabled state also gates the button.
            if ( this.addToSnapShot.Enabled )
            {
                this.addToSnapShot.PerformClick();
            }
        }

        private void workArea_LayerAdded(object sender, EventArgs e)
        {
            // This runs only when the tool isn't Move yet the work area shows the default cursor.
            // Setting Move and then the saved tool again is how the cursor is re-applied to match
            // the tool.
            if (ToolsManager.Instance.CurrentTool != Tool.Move &&
                this.workArea.Cursor == HMCursors.DefaultCursor)
            {
                // reset cursor to current state
                Tool tool = ToolsManager.Instance.CurrentTool;
                ToolsManager.Instance.CurrentTool = Tool.Move;
                ToolsManager.Instance.CurrentTool = tool;
            }

            // The view-navigation buttons and scroll bars need all three at once: objects present,
            // the work area visible, and the face contours aligned.
            this.rotateBtn.Enabled =
                this.moveBtn.Enabled =
                this.snapShotBtn.Enabled =
                this.layersBtn.Enabled =
                this.rotateBtn.Enabled = 
                this.vScrollBar.Enabled =
                this.hScrollBar.Enabled = 
                this.centerBtn.Enabled =
                this.zoomBtn.Enabled = workArea.HasObjects && this.workArea.Visible && this.workArea.ContoursAligned;

            // With no objects left, both scroll bars go back to position 50.
            if (!workArea.HasObjects)
            {
                vScrollBar.Position = 50;
                hScrollBar.Position = 50;
            }
            this.moveBtn.Pushed = (ToolsManager.Instance.CurrentTool == Tool.Move);
            this.undoBtn.Enabled = workArea.CanUndo;
            this.redoBtn.Enabled = workArea.CanRedo;

            // The wizard buttons for profile, groups, tools and print depend only on whether the
            // contours are aligned.
            userProfileBtn.Enabled = groupsBtn.Enabled =
                toolsBtn.Enabled = printBtn.Enabled = workArea.ContoursAligned;
            this.hmToolBar.Invalidate();
        }


        private void zoomBtn_Click(object sender, EventArgs e)
        {
            // Clicking zoom toggles between Zoom and Move. The other two tool buttons are
            // released, and the mat is redrawn to show the new state.
            ToolsManager.Instance.CurrentTool = (
                (ToolsManager.Instance.CurrentTool == Tool.Zoom) ?
                 Tool.Move : Tool.Zoom);
            rotateBtn.Pushed = false;
            moveBtn.Pushed = false;

            toolBarMat.Invalidate();
            return;
        }

        private void centerBtn_Click(object sender, EventArgs e)
        {
            workArea.CenterItems();
            toolBarMat.Invalidate();
        }

        private void moveBtn_Click(object sender, EventArgs e)
        {
            ToolsManager.Instance.CurrentTool = Tool.Move;
            rotateBtn.Pushed = false;
            zoomBtn.Pushed = false;
            toolBarMat.Invalidate();
        }

        private void rotateBtn_Click(object sender, EventArgs e)
        {
            // Toggles between Rotate and Move. The rotate dialog itself is opened from
            // toolsManager_ToolChanged when rotateBtn is pushed.
            ToolsManager.Instance.CurrentTool = (
                (ToolsManager.Instance.CurrentTool == Tool.Rotate) ?
                Tool.Move : Tool.Rotate);
            moveBtn.Pushed = false;
            zoomBtn.Pushed = false;
            toolBarMat.Invalidate();
        }

        /// <summary>
        /// Unhooks itself from the closed dialog; the new delegate compares equal to the one added
        /// because it has the same target and method. Every layer that has a shadow image is then
        /// marked as using it, the main window is reactivated, and the tool goes back to Move with
        /// its button shown pushed.
        /// </summary>
        private void rotateDlg_Closed(object sender, EventArgs e)
        {
            ((RotateDlg)sender).Closed -= new EventHandler(rotateDlg_Closed);
            foreach (IWAObject itm in workArea.Items)
            {
                if (itm is Layer && ((Layer)itm).ShadowImage != null)
                {
                    ((Layer)itm).UsedShadow = true;
                }
            }
            this.workArea.Invalidate();
            this.Activate();
            this.BringToFront();
            moveBtn.InvokeClick();
            moveBtn.Pushed = true;
        }

        /// <summary>
        /// Called whenever the tool changes. It refreshes undo and redo, and while rotateBtn is
        /// pushed it makes sure exactly one RotateDlg is open. An existing one is found among
        /// OwnedForms and brought forward. Otherwise a new one is created; setting this form as its
        /// Owner is what lets the next call find it.
        /// </summary>
        private void toolsManager_ToolChanged(object sender, ToolChangedEventArgs args)
        {
            this.undoBtn.Enabled = workArea.CanUndo;
            this.redoBtn.Enabled = workArea.CanRedo;

            if (rotateBtn.Pushed)
            {
                foreach (Form f in this.OwnedForms)
                {
                    if (f is RotateDlg)
                    {
                        f.BringToFront();
                        return;
                    }
                }
                RotateDlg dlg = new RotateDlg();
                dlg.Owner = this;
                dlg.Closed += new EventHandler(rotateDlg_Closed);
                // Places the dialog so its bottom-right corner meets the bottom-right of the work
                // area's container. For example, with the window at (100,50), a container Right of
                // 800 and a dialog 200 wide, X is 700.
                dlg.Location = new Point(this.Location.X + workArea.Parent.Right - dlg.Width,
                    this.Location.Y + workArea.Parent.Bottom - dlg.Height);
                dlg.Localize(Localizer.Instance);
                dlg.Show();
            }
        }

        private void layManDlg_Closed(object sender, EventArgs e)
        {
            // Unhooks the handler from the closing items dialog and returns focus to the main
            // window.
            ItemsManagerDlg dlg = sender as ItemsManagerDlg;
            dlg.Closed -= new EventHandler(layManDlg_Closed);
            this.Activate();
            this.BringToFront();
        }

        /// <summary>
        /// Rebuilds the preview thumbnail whenever the selected file changes; a blank name leaves
        /// the preview as it is. The old thumbnail is disposed first. The full image is disposed by
        /// the using block once its thumbnail exists. On any load failure the picture box is
        /// cleared, so it never keeps pointing at the disposed old image.
        /// </summary>
        private void openDlg_SelectionChanged(object sender, EventArgs e)
        {
            PreviewPane preview = openDlg.RightControl as PreviewPane;
            if (openDlg.FileName.Trim() != "" && preview != null)
            {
                if (preview.pictureBox.Image != null)
                    preview.pictureBox.Image.Dispose();
                try
                {
                    using (Image image = HMImageLoader.ImageFromFile(openDlg.FileName))
                    {
                        Image thumbnail = DrawHelper.GetResampleThumb(image, preview.Size);

                        preview.pictureBox.Image = thumbnail;
                    }
                }
                catch (Exception)
                {
                    preview.pictureBox.Image = null;
                }
            }
        }

        private void openDlg_InitDone(object sender, EventArgs e)
        {
            // Hides the snapshot checkbox and the size label once the dialog has built its preview
            // pane; a dialog without a PreviewPane is left alone.
            ExFileDialog dlg = sender as ExFileDialog;
            PreviewPane preview = dlg.RightControl as PreviewPane;
            if (preview == null)
                return;
            preview.ShowSnapshotCheckbox(false);
            preview.ShowSizeLabel(false);
        }

        private void workArea_FaceParsing(object sender, EventArgs e)
        {
            // While the face is being parsed, the wizard buttons follow ContoursAligned.
            this.userProfileBtn.Enabled = this.groupsBtn.Enabled =
                this.toolsBtn.Enabled = this.printBtn.Enabled = this.workArea.ContoursAligned;
            this.hmToolBar.Invalidate();
        }

        private void workArea_FaceParsingEnd(object sender, EventArgs e)
        {
            // Finds the WaitDlg among the owned forms and closes it; if there are several, the
            // loop keeps the last one. When parsing ends, centering and zoom also become available
            // once the contours are aligned.
            Form wdlg = null;
            foreach (Form f in this.OwnedForms)
            {
                if (f is WaitDlg)
                    wdlg = f;
            }
            if (wdlg != null)
                wdlg.Close();

            this.userProfileBtn.Enabled = this.groupsBtn.Enabled =
                this.toolsBtn.Enabled = this.centerBtn.Enabled = this.printBtn.Enabled 
                = this.zoomBtn.Enabled = this.workArea.ContoursAligned;

            this.hmToolBar.Invalidate();
        }

        private void workArea_MarkFace(object sender, EventArgs e)
        {
            // When the work area asks for the face to be marked, the wizard jumps to page 1, the
            // mark-face page.
            DoMarker();
        }

        private void markerPanel_CloseWizard(object sender, EventArgs e)
        {
            // Returns to where the user was before the mark-face wizard. The last shown page index
            // is used directly as a toolbar button index, with 0 when there was none (-1). The
            // toolbar handler is called directly to act as a real click. For example, if the
            // previous page was 0, Buttons[0] is "clicked".
            int idx = 0;

            if (animationPanel.PrevShowedPanel != -1)
            {
                idx = animationPanel.PrevShowedPanel;
            }

            if (idx < hmToolBar.Buttons.Count)
            {
                ToolBarButtonClickEventArgs args = new ToolBarButtonClickEventArgs(
                    hmToolBar.Buttons[idx]);
                hmToolBar_ButtonClick(hmToolBar, args);
            }
        }


        private void workArea_AddUndoEvent(object sender, System.EventArgs args)
        {
            // Any new undo step refreshes both buttons, since it can also clear the redo history.
            undoBtn.Enabled = workArea.CanUndo;
            redoBtn.Enabled = workArea.CanRedo;
        }

        private void workArea_ActiveLayerChanged(object sender, System.EventArgs args)
        {
            // The undo and redo buttons are refreshed for the newly active layer.
            undoBtn.Enabled = workArea.CanUndo;
            redoBtn.Enabled = workArea.CanRedo;
        }

        private void undoBtn_Click(object sender, System.EventArgs e)
        {
            workArea.Undo();
        }

        private void redoBtn_Click(object sender, System.EventArgs e)
        {
            workArea.Redo();
        }

        /// <summary>
        /// Switches the program between trial and full mode. It enables or disables the add-on and
        /// Trial nodes in the localizer and writes them to file, so the choice persists. It also
        /// sets the static flag on MakeupSlider and the flag DragDrop reads. UPInfo is rebuilt
        /// after isTrialVersion is set, so it receives the new mode.
        /// </summary>
        public void setVersion(bool isTrial)
        {
            if (isTrial)
            {
                localizer.DisableNode(XmlNodes.AddOnStyledHair);
                localizer.DisableNode(XmlNodes.AddOnTattoo);
                MakeupSlider.isTrialVersion = true;
                localizer.EnableNode(XmlNodes.Trial);
            }
            else
            {
                localizer.EnableNode(XmlNodes.AddOnStyledHair);
                localizer.EnableNode(XmlNodes.AddOnTattoo);
                localizer.DisableNode(XmlNodes.Trial);
                MakeupSlider.isTrialVersion = false;
            }
            localizer.SaveToFile();
            isTrialVersion = isTrial;
            upInfo = new Bradanor.HairMaster.Panels.UPInfo(isTrialVersion);            
        }

        private void HairMasterWnd_Load(object sender, EventArgs e)
        {
            // The order of this list is binding: a page's position is the value of NextActivePage
            // that shows it. The numbers used elsewhere are 0 project, 1 mark face, 2 user
            // profile, 6 groups, 7 tools, 8 print and 11 options.
            projectPage = new ProjectPanel();
            markFacePage = new MarkFacePage();
            upUserNamePage = new UPUserName();
            upFaceTypePage = new UPFaceType();
            upColorTypePage = new UPColorType();
            upEditPage = new UPEdit();
            groupsPage = new GroupsPanel();
            toolsPage = new ToolsPanel();
            prnStartPage = new Bradanor.HairMaster.Print.WizPrintStartPage();
            prnOptionsPage = new Bradanor.HairMaster.Print.WizPrintOptionsPage();
            prnTemplatePage = new Bradanor.HairMaster.Print.WizPrintTemplate();
            optionsPage = new OptionsPanel();

            // the index of a page is its NextActivePage
            animationPanel.Controls.AddRange(new Control[] { projectPage, markFacePage,
                upUserNamePage, upFaceTypePage, upColorTypePage, upEditPage, groupsPage,
                toolsPage, prnStartPage, prnOptionsPage, prnTemplatePage, optionsPage });

            // Registers the filter that makes PreFilterMessage see keyboard messages for every
            // control of the application thread.
            Application.AddMessageFilter(this);
            ToolsManager.Instance.ToolChanged += toolsManager_ToolChanged;
            workArea.ActiveLayerChanged += new WorkArea.ActiveLayerChangedHandler(workArea_ActiveLayerChanged);
            markFacePage.CloseWizard += new EventHandler(markerPanel_CloseWizard);

            Localize();
            // The handler is called directly so the wizard buttons start with the correct enabled
            // state.
            workArea_BaseLayerReplaced(workArea, EventArgs.Empty);
            // Showing page 0 must come after the pages are added, because the setter ignores
            // indices beyond animationPanel.Controls.
            NextActivePage = 0;
        }

        /// <summary>
        /// Nothing is asked when there are no unsaved changes. Yes saves and lets the window close,
        /// No closes without saving, and Cancel keeps the window open.
        /// </summary>
        private void HairMasterWnd_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!workArea.IsModified)
                return;

            DialogResult dr = ShowMessage(XmlNodes.PromptNode_SaveChanges, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
                projectPage.SaveProject();
            else if (dr == DialogResult.Cancel)
                e.Cancel = true;
        }

        private void hmToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // All buttons are released first; at the end, only the button just clicked may be
            // shown pushed.
            hmToolBar.ResetAllChecking();
            if (e.Button == projectBtn)
            {
                // a photo is opened when there is none: the work area then asks to mark the face
                if (workArea.MainLayer == null && openDlg.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        workArea.AddLayer(openDlg.FileName, true);
                    }
                    catch (Exception ex)
                    {
                        MessageShower.ShowError(ex.Message);
                    }
                }
                else
                    DoProject();
            }
            else if (e.Button == userProfileBtn)
                NextActivePage = 2;
            else if (e.Button == groupsBtn)
                NextActivePage = 6;
            else if (e.Button == toolsBtn)
                NextActivePage = 7;
            else if (e.Button == printBtn)
                NextActivePage = 8;
            else if (e.Button == helpBtn)
                ShowHelp();
            else if (e.Button == liveUpdateBtn)
                DoLiveUpdate();
            else if (e.Button == exitBtn)
                Close();

            // Only the page-switching buttons stay pushed, so help, update and exit never appear
            // latched.
            e.Button.Pushed = e.Button == projectBtn || e.Button == userProfileBtn ||
                e.Button == groupsBtn || e.Button == toolsBtn || e.Button == printBtn;
        }

        /// <summary>
        /// Tracks the last cursor position in screen coordinates. Client coordinates would shift as
        /// the window itself moves. An empty point marks the start of a drag, and releasing the
        /// left button or resizing resets it. For example, a move from (500,300) to (510,305)
        /// shifts the window 10 right and 5 down.
        /// </summary>
        private void hmToolBar_MouseMove(object sender, MouseEventArgs e)
        {
            // the window has no border: it is dragged by its toolbar
            if (e.Button != MouseButtons.Left || m_thisResize)
            {
                m_prevLeftClick = Point.Empty;
                return;
            }
            Point pos = Cursor.Position;
            if (!m_prevLeftClick.IsEmpty)
                this.Location = new Point(this.Left + pos.X - m_prevLeftClick.X, this.Top + pos.Y - m_prevLeftClick.Y);
            m_prevLeftClick = pos;
        }

        private void DoMarker()
        {
            NextActivePage = 1;
        }

        private void DoProject()
        {
            NextActivePage = 0;
            // Besides showing page 0, switches the main view to view 0.
            SwitchView(0);
        }

        public int NextActivePage
        {
            get { return m_nNextActivePage; }
            // The setter stores the value and refreshes the page every time, even for the same
            // value, so reassigning the current page shows it again.
            set
            {
                m_nNextActivePage = value;
                OnNextActivePageChanged();
            }
        }

        private void OnNextActivePageChanged()
        {
            // Out-of-range values are stored but change nothing on screen. With the twelve pages,
            // Back is disabled on page 0 and Next on page 11. Each page change also removes every
            // Outline item from the work area.
            if (NextActivePage >= 0 && NextActivePage < animationPanel.Controls.Count)
            {
                if (OptionsPanel.Instance.GradientSwitchFlag)
                {
                    animationPanel.ShowAndAnimate(NextActivePage);
                }
                else
                {
                    animationPanel.Show(NextActivePage);
                }
                backBtn.Enabled = NextActivePage > 0;
                nextBtn.Enabled = NextActivePage < animationPanel.Controls.Count - 1;
                workArea.RemoveItems(typeof(Outline));
            }
        }

        /// <summary>
        /// Returns the first visible page in list order, or null when none is visible.
        /// </summary>
        private Control GetVisiblePage()
        {
            foreach (Control page in animationPanel.Controls)
            {
                if (page.Visible)
                    return page;
            }
            return null;
        }

        private void nextBtn_Click(object sender, EventArgs e)
        {
            if (this.DesignMode)
                return;

            WorkArea wa = WorkArea.Instance;
            Form form = this.FindForm();
            // On the first Next, when the work area has no background yet, the splash screen is
            // replaced by the localized background image.
            if (form != null && wa.BackgroundImage == null)
            {
                wa.SplashScreen = null;
                wa.BackgroundImage = Localizer.Instance.GetImage(XmlNodes.WorkAreaBackground, XmlAttributes.Image);
            }

            Control page = GetVisiblePage();
            if (page == null)
                return;

            if (page is IWizardPage)
            {
                // The page receives this form as its sheet and may veto with -1 or set
                // NextActivePage itself. All checks below read NextActivePage after that call.
                int result = ((IWizardPage)page).OnWizardNext(this);
                if (result == -1)
                    return;
            }

            // While NextActivePage is 1, the mark-face page, the tool mat and scroll bars are
            // disabled and the Move tool is forced; otherwise they are re-enabled.
            if (NextActivePage == 1)
            {
                toolBarMat.Enabled = hScrollBar.Enabled = vScrollBar.Enabled = false;
                ToolsManager.Instance.CurrentTool = Tool.Move;
            }
            else
            {
                toolBarMat.Enabled = hScrollBar.Enabled = vScrollBar.Enabled = true;
            }

            int index = animationPanel.Controls.IndexOf(page);
            // If the page left NextActivePage on itself, the wizard advances by one; for example,
            // page 2 becomes 3. If the page already chose another target, that page is shown
            // already and only the buttons are refreshed.
            if (NextActivePage == index)
            {
                NextActivePage = index + 1;
                return;
            }
            backBtn.Enabled = NextActivePage > 0;
            nextBtn.Enabled = NextActivePage < animationPanel.Controls.Count - 1;
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            Control page = GetVisiblePage();
            if (page == null)
                return;

            // The index is taken before OnWizardBack runs, so it refers to the page being left
            // even if that call changes which page is visible.
            int index = animationPanel.Controls.IndexOf(page);
            if (page is IWizardPage)
            {
                int result = ((IWizardPage)page).OnWizardBack(this);
                if (result == -1)
                    return;
            }

            if (NextActivePage == 1)
            {
                toolBarMat.Enabled = hScrollBar.Enabled = vScrollBar.Enabled = false;
                ToolsManager.Instance.CurrentTool = Tool.Move;
            }
            else
            {
                toolBarMat.Enabled = hScrollBar.Enabled = vScrollBar.Enabled = true;
            }

            // Mirrors Next: the wizard steps back by one only if the page did not choose a target
            // itself. Going back never lands on the last page, so Next is always enabled
            // afterwards.
            if (NextActivePage == index)
            {
                NextActivePage = index - 1;
                return;
            }
            backBtn.Enabled = NextActivePage > 0;
            nextBtn.Enabled = true;
        }

        private void workArea_BaseLayerReplaced(object sender, EventArgs e)
        {
            // Replacing the base photo can change whether contours are aligned, so the wizard
            // buttons are recomputed.
            this.userProfileBtn.Enabled = this.groupsBtn.Enabled =
                this.toolsBtn.Enabled = this.printBtn.Enabled = this.workArea.ContoursAligned;
            this.hmToolBar.Invalidate();
        }

        private void HairMasterWnd_AnimationComplete(object sender, EventArgs e)
        {
            // After a page animation, the main view switches to view 3, and the browser control
            // and its children are repainted while the window is shown.
            SwitchView(3);
            if (this.Visible)
            {
                webBrowserEx.Invalidate(true);
            }
        }

        private void HairMasterWnd_Activated(object sender, EventArgs e)
        {
            // Repaints the whole window, including its children, whenever it becomes active.
            this.Invalidate(true);
        }

        private void animationPanel_PanelActivated(object sender, ControlEventArgs e)
        {
            // Tells a page implementing IWizardPage that it became active, passing this form as
            // the sheet.
            if (e.Control is IWizardPage)
            {
                ((IWizardPage)e.Control).OnPageSetActive(this);
            }
        }

        /// <summary>
        /// Performs the same cursor reset and button refresh as workArea_LayerAdded, so any change
        /// to one must be made to both.
        /// </summary>
        private void workArea_LayerRemoved(object sender, EventArgs e)
        {
            if (ToolsManager.Instance.CurrentTool != Tool.Move &&
                this.workArea.Cursor == HMCursors.DefaultCursor)
            {
                // reset cursor to current state
                Tool tool = ToolsManager.Instance.CurrentTool;
                ToolsManager.Instance.CurrentTool = Tool.Move;
                ToolsManager.Instance.CurrentTool = tool;
            }

            this.rotateBtn.Enabled =
                this.moveBtn.Enabled =
                this.snapShotBtn.Enabled =
                this.layersBtn.Enabled =
                this.rotateBtn.Enabled = 
                this.vScrollBar.Enabled =
                this.hScrollBar.Enabled = 
                this.centerBtn.Enabled =
                this.zoomBtn.Enabled = workArea.HasObjects && this.workArea.Visible && this.workArea.ContoursAligned;

            if (!workArea.HasObjects)
            {
                vScrollBar.Position = 50;
                hScrollBar.Position = 50;
            }
            this.moveBtn.Pushed = (ToolsManager.Instance.CurrentTool == Tool.Move);
            this.undoBtn.Enabled = workArea.CanUndo;
            this.redoBtn.Enabled = workArea.CanRedo;

            userProfileBtn.Enabled = groupsBtn.Enabled =
                toolsBtn.Enabled = printBtn.Enabled = workArea.ContoursAligned;
            this.hmToolBar.Invalidate();
        }

        private void workArea_VisibleChanged(object sender, EventArgs e)
        {
            // Makes the scroll bars follow the work area's visibility, skipping any scroll bar
            // that has already been disposed.
            if (!vScrollBar.IsDisposed)
            {
                vScrollBar.Visible = workArea.Visible;
            }
            if (!hScrollBar.IsDisposed)
            {
                hScrollBar.Visible = workArea.Visible;
            }
        }
        #endregion event handlers
    }
}
