/*
 * Holds the program's entry point and the main window's startup, painting and disposal. Main
 * writes a fresh hm.log, then reads data.dat for the data folder and picks a preferences.dat that
 * names the language file. It builds the global Localizer, makes sure only one copy runs, and
 * checks registration or shows an activation dialog before running the window. The window
 * constructor uses the globals Main set up (Localizer.Instance, Preferencer.CurrentDir), so it
 * must not be built before Main has set them.
 */
#region Using directives

using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Runtime.InteropServices;

using Bradanor.HairMaster.Gui;
using Bradanor.HairMaster.IO;
using Bradanor.HairMaster.Core;
using Bradanor.HairMaster.Panels;
using Bradanor.HairMaster.Print;
using Bradanor.HairMaster.MarshalDialogs;

using Path = System.IO.Path;

#endregion using directives

namespace HairMaster
{
	public partial class HairMasterWnd : FadeForm, Bradanor.HairMaster.Core.IActionNotify, IMessageFilter, IWizardSheet
	{
		private System.ComponentModel.IContainer components;
		private Bradanor.HairMaster.Gui.XPToolBar hmToolBar;
		private System.Windows.Forms.ToolBarButton projectBtn;
		private System.Windows.Forms.ToolBarButton groupsBtn;
		private System.Windows.Forms.ToolBarButton helpBtn;

		private Bradanor.HairMaster.Panels.ProjectPanel projectPage;
		private Bradanor.HairMaster.Panels.PictureChanges picChg;
		private Bradanor.HairMaster.Panels.UPUserName upUserNamePage;
		private Bradanor.HairMaster.Panels.UPFaceType upFaceTypePage;
		private Bradanor.HairMaster.Panels.UPColorType upColorTypePage;
		private Bradanor.HairMaster.Panels.UPEdit upEditPage;
		private System.Windows.Forms.ToolBarButton toolsBtn;
		private Bradanor.HairMaster.Panels.GroupsPanel groupsPage;
		private Bradanor.HairMaster.Panels.ToolsPanel toolsPage;
		private Bradanor.HairMaster.Print.WizPrintStartPage prnStartPage;
		private Bradanor.HairMaster.Print.WizPrintOptionsPage prnOptionsPage;
		private Bradanor.HairMaster.Print.WizPrintTemplate prnTemplatePage;
		private System.Windows.Forms.ToolBarButton printBtn;
		private Bradanor.HairMaster.Panels.OptionsPanel optionsPage;
		private Bradanor.HairMaster.Panels.MarkFacePage markFacePage;
		private Bradanor.HairMaster.Gui.SkinButton layersBtn;
		private Bradanor.HairMaster.Gui.SkinButton minimizeBtn;
		private Bradanor.HairMaster.Gui.SkinButton closeBtn;
		private Bradanor.HairMaster.Gui.SnapShot snapShot;
		private System.Windows.Forms.MenuItem bringToFrontItem;
		private System.Windows.Forms.MenuItem sendToBackItem;
		private System.Windows.Forms.MenuItem separator1;
		private System.Windows.Forms.MenuItem cut;
		private System.Windows.Forms.MenuItem copy;
		private System.Windows.Forms.MenuItem paste;
		private System.Windows.Forms.MenuItem delete;
		private System.Windows.Forms.MenuItem addToSnapShot;
		private System.Windows.Forms.ContextMenu workAreaMenu;

		private System.Windows.Forms.ContextMenu workAreaCurvesMenu;

		/// <summary>
		/// Starts as Point.Empty, which reads as no point set yet.
		/// </summary>
		private System.Drawing.Point ptMarkAsPhoto = Point.Empty;

		private Bradanor.HairMaster.Gui.SkinScrollBar hScrollBar;
		private Bradanor.HairMaster.Gui.SkinScrollBar vScrollBar;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Diagnostics.Process helpProcess;
		private System.Windows.Forms.MenuItem waddToSnapShot;
		private Bradanor.HairMaster.Gui.GradientPanel toolBarMat;
		private Bradanor.HairMaster.Gui.SkinButton snapShotBtn;
		private Bradanor.HairMaster.Gui.SkinButton rotateBtn;
		private Bradanor.HairMaster.Gui.SkinButton moveBtn;
		private Bradanor.HairMaster.Gui.SkinButton centerBtn;
		private Bradanor.HairMaster.Gui.SkinButton zoomBtn;

		private const int WM_KEYUP = 0x101;
		private const int WM_KEYDOWN = 0x100;
		private System.Windows.Forms.MenuItem bringToUpItem;
		private System.Windows.Forms.MenuItem sendToDownItem;
		private Bradanor.HairMaster.MarshalDialogs.ExOpenFileDialog openDlg;
		private System.Diagnostics.Process liveUpdateProcess;
		private System.Windows.Forms.ToolBarButton liveUpdateBtn;
		private System.Windows.Forms.ToolBarButton exitBtn;
		private System.Windows.Forms.ToolBarButton userProfileBtn;
		private Bradanor.HairMaster.Core.WorkArea workArea;
		private Bradanor.HairMaster.Gui.TransparentControl viewSwitch;

		private Bradanor.HairMaster.Gui.SkinButton undoBtn;
		private Bradanor.HairMaster.Gui.SkinButton redoBtn;

		Bradanor.HairMaster.IO.Localizer localizer;

		/// <summary>
		/// Native export from HMCode.dll; Main passes its result to ActivatedDialog only when
		/// registration is not confirmed.
		/// </summary>
		[ DllImport("HMCode.dll", 
		  CharSet =  CharSet.Auto, EntryPoint = "MAKE_HARDWAREID") ]
		private static extern uint MAKE_HARDWAREID();

		ArrayList m_pagesCollection;
		private Bradanor.HairMaster.Print.WizPrintTemplatesPreview wizPrintTemplatesPreview;
		private Bradanor.HairMaster.Gui.WebBrowserEx webBrowserEx;
		private Bradanor.HairMaster.Gui.GradientPanel gradientPanel;
		private Bradanor.HairMaster.Gui.SkinButton backBtn;
		private int m_nNextActivePage = 0;
		bool m_isFirst = true;
		bool m_toBlock = true;
		private Bradanor.HairMaster.Panels.UPInfo upInfo;
		private Bradanor.HairMaster.Gui.SkinButton maximizeBtn;
		private bool isTrialVersion;

		private Hashtable m_returnEntries = new Hashtable();
		private Point m_prevLeftClick;
		private AreaForResize areaForResize;
		private bool m_thisResize = false;
		private Bradanor.HairMaster.Gui.SkinButton nextBtn;
		private System.Windows.Forms.MenuItem separator2;
		private System.Windows.Forms.MenuItem favouriteMenu;
		private System.Windows.Forms.MenuItem propertiesMenu;
		private Bradanor.HairMaster.Gui.SkinButton facebookBtn;
		private System.Windows.Forms.MenuItem separator4;
		private System.Windows.Forms.PictureBox pictureSeparator2;
		private Bradanor.HairMaster.Gui.SkinButton picasaBtn;
		private Bradanor.HairMaster.Gui.SkinButton twitterBtn;
		private Bradanor.HairMaster.Gui.AnimationPanel animationPanel;
		private System.Windows.Forms.PictureBox pictureSeparator1;
		/// <summary>
		/// Image drawn as a three-pixel strip along the window's bottom edge by OnPaint; nothing is
		/// drawn while it is null.
		/// </summary>
		private System.Drawing.Image m_line;

		#region _ Constructors _

		[ STAThread ]
		static void Main()
		{
			UInt32 uiHardwareId;
			DialogResult dialogResult = DialogResult.Cancel;

			try
			{
				string basePath = Path.GetDirectoryName(Application.
					ExecutablePath);

				if(basePath.EndsWith("\\"))
					basePath = basePath.Substring(0, basePath.Length - 1);

				// Deletes the previous run's log so each start begins an empty hm.log; any failure
				// (for example, the file is still open) is ignored and logging goes on.
				try
				{
					if(File.Exists(basePath + "\\hm.log"))
						File.Delete(basePath + "\\hm.log");
				}
				catch{}

				Debug.Listeners.Add(new TextWriterTraceListener(basePath +
					"\\hm.log"));

				Debug.AutoFlush = true;

				// data.dat must name a data location, because the all-users preferences path is
				// built from it below.
				Localizer localizer = new Localizer(basePath + "\\data.dat");
				object dataDir = localizer.GetAttribute(XmlNodes.nDataLocation,
					XmlAttributes.Text);

				if(dataDir == null)
					throw new FileNotFoundException("Error!!! data.dat not found!");

				HMHelper.DataLocation = dataDir.ToString();

				// Two candidate preference files: one under the common application data folder
				// plus the data location, and one under the executable's folder.
				string allUserPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string allUserPrefFileName = Path.Combine(allUserPath,
					Path.Combine(dataDir.ToString(), @"Data\preferences.dat"));

				string currUserPrefFileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath),
					@"Data\preferences.dat");

				object langDir = null;
				Preferencer preferencer = null;

				// Choice of preferences file and mode: if the all-users file exists, it is used.
				// If it names no language, the executable-folder file, when present, takes over
				// and the mode is UserProgramData. If it does name a language, the mode is
				// UserProgramData only when the executable-folder file is newer; otherwise it is
				// Network. If only the executable-folder file exists, it is used with
				// UserProgramData.
				if(File.Exists(allUserPrefFileName))
				{
					preferencer = new Preferencer(allUserPrefFileName);
					langDir = Preferencer.Instance.GetAttribute(XmlNodes.nUSCLocalizationAndPrinting, XmlAttributes.Value);
					if(langDir == null)
					{
						if(File.Exists(currUserPrefFileName))
						{
							preferencer = new Preferencer(currUserPrefFileName);
							langDir = Preferencer.Instance.GetAttribute(XmlNodes.nUSCLocalizationAndPrinting, XmlAttributes.Value);
							HMHelper.ProgramMode = Mode.UserProgramData;
						}
					}
					else
					{
						if(File.Exists(currUserPrefFileName))
						{
							FileInfo all =  new FileInfo(allUserPrefFileName);
							FileInfo curr = new FileInfo(currUserPrefFileName);
							// The all-users file stays loaded here; the write times only set the
							// mode. For example, if the executable-folder copy was saved after the
							// all-users copy, the mode is UserProgramData.
							if(all.LastWriteTimeUtc < curr.LastWriteTimeUtc)
								HMHelper.ProgramMode = Mode.UserProgramData;
							else
								HMHelper.ProgramMode = Mode.Network;
						}
						else
							HMHelper.ProgramMode = Mode.Network;
					}
				}
				else if(File.Exists(currUserPrefFileName))
				{
					preferencer = new Preferencer(currUserPrefFileName);
					langDir = Preferencer.Instance.GetAttribute(XmlNodes.nUSCLocalizationAndPrinting, XmlAttributes.Value);
					HMHelper.ProgramMode = Mode.UserProgramData;
				}

				// If neither file exists, preferencer stays null. If the all-users file has no
				// language entry and there is no executable-folder file, langDir stays null and
				// the next check stops startup.
				if(preferencer == null)
					throw new FileNotFoundException("File preferences.dat " +
						"not found. Can't start the program!");

				if(langDir == null)
					throw new FileNotFoundException("preferences.dat names no " +
						"language file. Can't start the program!");

				// Replaces the data.dat localizer with the language file, loading the Description
				// and HelpTopicID attributes as well. The window constructor and the other windows
				// read Localizer.Instance.
				Localizer.Instance = new Localizer(langDir.ToString(),
					(byte)(XmlAttributes.Description|XmlAttributes.HelpTopicID));

				object pageActivated = Localizer.Instance.GetAttribute(
					XmlNodes.nAlreadyActiveYet, XmlAttributes.Text);

				// The instance lock is taken only after preferences and language load, so a
				// failure above does not hold the lock.
				if(IsSingleStarted())
				{
					string regKey =  Localizer.Instance.GetAttribute(XmlNodes.
						nReadOnlyStyle, XmlAttributes.Tag).ToString();

					// A "Hidden" tag on this node skips the registration check entirely.
					if(regKey == "Hidden")
					{
						dialogResult = DialogResult.OK;
					}
					else
					{
						// An unregistered copy is sent into the same catch as a failed check. The
						// user sees the message, then the activation dialog with the hardware ID,
						// and the dialog's result decides what happens next.
						try
						{
							if(HMHelper.CheckIsRegistered())
							{
								dialogResult = DialogResult.OK;
							}
							else
								throw new Exception("Code Not Found");
						}
						catch(Exception ex)
						{
							MessageShower.ShowWarningOK(ex.Message);
							uiHardwareId = MAKE_HARDWAREID();
							ActivatedDialog activeDialog = new ActivatedDialog(uiHardwareId);
							dialogResult = activeDialog.ShowDialog();
						} 
					}

					// No message loop is running yet, so Application.Exit here only lets Main
					// return.
					if(dialogResult == DialogResult.Cancel)
					{
						Application.Exit();
					}
					else
					{
						// The flag is true when the activation dialog returned Ignore or the
						// advanced camera item is available. It is passed to the constructor's
						// trial parameter.
						bool AdvCamera = dialogResult == DialogResult.Ignore || 
							HMHelper.ItemIsAvailable(XmlNodes.nAdvancedCameraDevices);
						Application.Run(new HairMasterWnd(AdvCamera));
					}
				}
				else
				{
					MessageShower.ShowWarningOK("You can start only one copy of the program!");
					Application.Exit();
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
				Application.Exit();
			}
		}

		/// <summary>
		/// Kept in a static field so the stream, and with it the byte lock, stays alive as long as
		/// the process runs.
		/// </summary>
		private static FileStream m_singleInstance;

		/// <summary>
		/// True when no other copy of the program runs: the first copy locks a byte of a
		/// file in the temporary folder (a named mutex stays inside one process under Mono),
		/// and the lock is kept for the life of the process.
		/// </summary>
		static bool IsSingleStarted()
		{
			// FileShare.ReadWrite lets a second copy open the file; only the Lock call below then
			// fails for it, which marks that copy as a duplicate.
			m_singleInstance = new FileStream(Path.Combine(Path.GetTempPath(), "Bradanor.HairMaster.lock"),
				FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
			try
			{
				m_singleInstance.Lock(0, 1);
				return true;
			}
			catch(IOException)
			{
				return false;
			}
		}

		public HairMasterWnd(bool trial)
		{
			try
			{
				// Preferencer.CurrentDir must already be set, so the window depends on Main having
				// loaded a preferences file first.
				string basePath = Preferencer.CurrentDir;

				Debug.Listeners.Add(new TextWriterTraceListener(basePath +
					"\\hm.log"));

				Debug.AutoFlush = true;

				if(basePath.EndsWith("\\"))
					basePath = basePath.Substring(0, basePath.Length - 1);

				localizer = Localizer.Instance;

				setVersion(trial);

				// The window follows language changes through this event, so it must be attached
				// before InitializeComponent builds the localized controls.
				localizer.DescriptionChanged += new Localizer.
					DescriptionChangedHandler(this.localizer_DescriptionChanged);

				HMCursors cursors = new HMCursors();
				cursors.Localize(Localizer.Instance);
				InitializeComponent();

				m_pagesCollection = new ArrayList();
			}
			catch(Exception ex)
			{
				MessageShower.ShowError(ex.Message);
				Environment.Exit(1);
			}
		}

		#endregion _ Constructors _

		protected override void OnPaint(PaintEventArgs e)
		{
			if(m_line != null)
			{
				// The shared image is rotated in place, drawn, then rotated back. The two
				// 180-degree turns cancel out, so m_line keeps its orientation for every paint.
				m_line.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
				e.Graphics.DrawImage(m_line, 0, Height - 3, Width, 3);
				m_line.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
			}
			base.OnPaint(e);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
	
	}

}
