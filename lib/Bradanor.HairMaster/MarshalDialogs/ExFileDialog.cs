using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;

namespace Bradanor.HairMaster.MarshalDialogs
{
	/// <summary>
	/// A modal dialog choosing a file: the folder's subfolders and the files
	/// matching <see cref="Filter"/>, the file name, OK and Cancel, and
	/// <see cref="RightControl"/> on the right.
	/// </summary>
	public class ExFileDialog : Component
	{
		/// <summary>Raised when a file is selected; <see cref="FileName"/> is its full path.</summary>
		public event EventHandler SelectionChanged;

		/// <summary>Raised once the dialog's form is built, before it shows.</summary>
		public event EventHandler InitDone;

		/// <summary>
		/// Never null: the FileName setter maps null to an empty string.
		/// </summary>
		private string m_fileName = String.Empty;
		private string m_filter = "*.*";
		private string m_initialDirectory;
		/// <summary>
		/// With every caption empty, Caption takes each text from the language file.
		/// </summary>
		private FileDlgControlsCaptions m_captions = new FileDlgControlsCaptions("", "", "", "", "", "", "");
		private DialogLayout m_layout = new DialogLayout("", "", "", "");

		private Form m_form;
		private Label m_folderLabel;
		private ListBox m_list;
		private TextBox m_nameBox;
		private string m_folder;
		private List<string> m_entries = new List<string>();

		#region _ Properties _

		/// <summary>
		/// The chosen file's full path.
		/// </summary>
		public string FileName
		{
			get { return m_fileName; }
			set { m_fileName = value ?? String.Empty; }
		}

		/// <summary>
		/// Patterns of the files listed, separated by ';' (like "*.jpg;*.png").
		/// </summary>
		public string Filter
		{
			get { return m_filter; }
			set { m_filter = value; }
		}

		/// <summary>
		/// The folder shown first; the user's Pictures (or home) folder when unset or missing.
		/// </summary>
		public string InitialDirectory
		{
			get
			{
				// Directory.Exists is false for null, so an unset folder also falls back.
				if (Directory.Exists(m_initialDirectory))
					return m_initialDirectory;
				string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
				return Directory.Exists(pictures) ? pictures : Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			}
			set { m_initialDirectory = value; }
		}

		/// <summary>
		/// The pane shown right of the list while the dialog shows.
		/// </summary>
		public Control RightControl { get; set; }

		/// <summary>
		/// The captions of the dialog's controls.
		/// </summary>
		public FileDlgControlsCaptions ControlsCaptions
		{
			get { return m_captions; }
			set { m_captions = value; }
		}

		/// <summary>
		/// The dialog's position and size.
		/// </summary>
		public DialogLayout Layout
		{
			get { return m_layout; }
			set { m_layout = value; }
		}

		#endregion _ Properties _

		/// <summary>
		/// Shows the dialog; OK when a file was chosen (<see cref="FileName"/>).
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner)
		{
			// Selecting in the list sets FileName while the dialog shows; this value is put back
			// when it is not closed with OK.
			string previousFileName = m_fileName;
			using (m_form = BuildForm())
			{
				// Filled after BuildForm, as ShowFolder writes to the label, list and name box the
				// form creates.
				ShowFolder(InitialDirectory);
				if (InitDone != null)
					InitDone(this, EventArgs.Empty);
				DialogResult result = m_form.ShowDialog(owner);
				// RightControl is taken off before the using block disposes the form, so it is not
				// disposed with it and can be shown again.
				if (RightControl != null)
					m_form.Controls.Remove(RightControl);
				if (result != DialogResult.OK)
					m_fileName = previousFileName;
				return result;
			}
		}

		protected virtual void OnSelectionChanged()
		{
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		#region _ The form _

		private Form BuildForm()
		{
			Form form = new Form();
			form.Text = Caption(m_captions.Title, XmlNodes.FD_Open);
			form.ShowInTaskbar = false;
			form.MinimizeBox = false;
			form.MaximizeBox = false;
			form.StartPosition = FormStartPosition.CenterParent;
			int x, y;
			// A manual position needs both Left and Top to parse; otherwise the dialog centres on
			// the owner.
			if (int.TryParse(m_layout.Left, out x) && int.TryParse(m_layout.Top, out y))
			{
				form.StartPosition = FormStartPosition.Manual;
				form.Location = new Point(x, y);
			}
			form.Size = new Size(Number(m_layout.Width, 640), Number(m_layout.Height, 420));

			// The Fill list is added first so it is docked last and takes what the right pane,
			// folder label and bottom panel leave.
			this.m_list = new ListBox();
			this.m_list.Name = "fileList";
			this.m_list.Dock = DockStyle.Fill;
			this.m_list.IntegralHeight = false;
			this.m_list.SelectedIndexChanged += new EventHandler(list_SelectedIndexChanged);
			// A double click acts like OK: it opens a folder or accepts a file.
			this.m_list.DoubleClick += new EventHandler(okBtn_Click);
			form.Controls.Add(this.m_list);

			if (RightControl != null)
			{
				RightControl.Dock = DockStyle.Right;
				form.Controls.Add(RightControl);
			}

			this.m_folderLabel = new Label();
			this.m_folderLabel.Dock = DockStyle.Top;
			this.m_folderLabel.Height = 24;
			this.m_folderLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.m_folderLabel.AutoEllipsis = true;
			form.Controls.Add(this.m_folderLabel);

			int w = form.ClientSize.Width;
			Panel bottom = new Panel();
			// The width is set before docking so the children below are placed against it; their
			// anchors follow later resizes.
			bottom.Bounds = new Rectangle(0, 0, w, 64);
			bottom.Dock = DockStyle.Bottom;
			AddLabel(bottom, Caption(m_captions.FileName, XmlNodes.FD_FileName), 8, 6, 90);
			AddLabel(bottom, Caption(m_captions.FilesOfType, XmlNodes.FD_FilesOfType), 8, 36, 90);
			AddLabel(bottom, m_filter, 100, 36, w - 200);
			this.m_nameBox = new TextBox();
			this.m_nameBox.Name = "fileNameBox";
			this.m_nameBox.Bounds = new Rectangle(100, 6, w - 200, 20);
			this.m_nameBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			bottom.Controls.Add(this.m_nameBox);
			Button ok = AddButton(bottom, Caption(m_captions.Ok, XmlNodes.FD_Open), w - 92, 4);
			ok.Click += new EventHandler(okBtn_Click);
			Button cancel = AddButton(bottom, Caption(m_captions.Cancel, XmlNodes.FD_Cancel), w - 92, 34);
			// Only Cancel closes by itself; OK has no DialogResult and closes only through
			// okBtn_Click when a file exists.
			cancel.DialogResult = DialogResult.Cancel;
			form.Controls.Add(bottom);

			form.AcceptButton = ok;
			form.CancelButton = cancel;
			form.ActiveControl = this.m_nameBox;
			return form;
		}

		private static void AddLabel(Control parent, string text, int left, int top, int width)
		{
			Label label = new Label();
			label.Text = text;
			label.Bounds = new Rectangle(left, top + 3, width, 20);
			parent.Controls.Add(label);
		}

		private static Button AddButton(Control parent, string text, int left, int top)
		{
			Button button = new Button();
			button.Text = text;
			button.Bounds = new Rectangle(left, top, 84, 24);
			button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			parent.Controls.Add(button);
			return button;
		}

		/// <summary>
		/// The given caption, or the language file's text when it is empty.
		/// </summary>
		private static string Caption(string caption, XmlNodes node)
		{
			// A non-empty caption wins; with no Localizer the caption is returned as it is, even
			// empty.
			if (!String.IsNullOrEmpty(caption) || Localizer.Instance == null)
				return caption;
			return Localizer.Instance.GetString(node);
		}

		private static int Number(string text, int value)
		{
			int number;
			return int.TryParse(text, out number) ? number : value;
		}

		/// <summary>
		/// Lists the folder's visible subfolders (and its parent) and its files matching the filter.
		/// </summary>
		private void ShowFolder(string folder)
		{
			List<string> entries = new List<string>();
			List<string> texts = new List<string>();
			try
			{
				DirectoryInfo dir = new DirectoryInfo(folder);
				// A root folder has no parent, so ".." is listed only below it.
				if (dir.Parent != null)
				{
					entries.Add("..");
					texts.Add("[" + (m_captions.Parent.Length > 0 ? m_captions.Parent : "..") + "]");
				}
				foreach (DirectoryInfo sub in dir.GetDirectories().Where(Visible).OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
				{
					entries.Add(sub.Name);
					texts.Add("[" + sub.Name + "]");
				}
				// as in Windows, *.* stands for every file, with an extension or without
				string pattern = String.Join("|", m_filter.Split(';').Select(p => Regex.Escape(p.Trim() == "*.*" ? "*" : p.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".")));
				Regex match = new Regex("^(" + pattern + ")$", RegexOptions.IgnoreCase);
				foreach (FileInfo file in dir.GetFiles().Where(f => Visible(f) && match.IsMatch(f.Name)).OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase))
				{
					entries.Add(file.Name);
					texts.Add(file.Name);
				}
				// The current folder changes only once the whole listing has been read.
				m_folder = dir.FullName;
			}
			catch (Exception)
			{
				// unreadable folder: stay where we are
				return;
			}
			// m_entries runs parallel to the list: the list shows bracketed folder names,
			// m_entries the bare names used for paths.
			m_entries = entries;
			m_folderLabel.Text = Caption(m_captions.LookIn, XmlNodes.FD_LookIn) + " " + m_folder;
			m_list.BeginUpdate();
			m_list.Items.Clear();
			m_list.Items.AddRange(texts.ToArray());
			m_list.EndUpdate();
			m_nameBox.Text = String.Empty;
		}

		private static bool Visible(FileSystemInfo info)
		{
			// Hidden entries and names starting with '.' are both left out.
			return (info.Attributes & FileAttributes.Hidden) == 0 && !info.Name.StartsWith(".");
		}

		private void list_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_list.SelectedIndex < 0)
				return;
			string name = m_entries[m_list.SelectedIndex];
			m_nameBox.Text = name;
			string path = Path.Combine(m_folder, name);
			// Picking a folder only fills the name box; picking a file also sets FileName and
			// raises SelectionChanged.
			if (File.Exists(path))
			{
				FileName = path;
				OnSelectionChanged();
			}
		}

		/// <summary>
		/// Opens the folder named in the text box, or closes with the file named there.
		/// </summary>
		private void okBtn_Click(object sender, EventArgs e)
		{
			string name = m_nameBox.Text.Trim();
			if (name.Length == 0)
				return;
			string path;
			try
			{
				// GetFullPath resolves ".." to the parent; a rooted name replaces the folder
				// entirely in Path.Combine.
				path = Path.GetFullPath(Path.Combine(m_folder, name));
			}
			catch (Exception)
			{
				// not a path (a wildcard or another character a path can't hold): neither a folder nor a file
				path = String.Empty;
			}
			if (Directory.Exists(path))
			{
				ShowFolder(path);
			}
			else if (File.Exists(path))
			{
				FileName = path;
				// Setting DialogResult closes the modal form.
				m_form.DialogResult = DialogResult.OK;
			}
			else
			{
				// Neither a folder nor a file: the dialog stays open with the name selected for
				// retyping.
				m_nameBox.Focus();
				m_nameBox.SelectAll();
			}
		}

		#endregion _ The form _
	}

	/// <summary>
	/// Captions of the file dialog's controls; an empty one keeps the default.
	/// </summary>
	public class FileDlgControlsCaptions
	{
		public FileDlgControlsCaptions(string title, string lookIn, string fileName, string filesOfType, string ok, string cancel, string parent)
		{
			Title = title;
			LookIn = lookIn;
			FileName = fileName;
			FilesOfType = filesOfType;
			Ok = ok;
			Cancel = cancel;
			Parent = parent;
		}

		public string Title { get; }
		public string LookIn { get; }
		public string FileName { get; }
		public string FilesOfType { get; }
		public string Ok { get; }
		public string Cancel { get; }
		/// <summary>The list's entry of the parent folder ("..").</summary>
		public string Parent { get; }
	}

	/// <summary>
	/// The file dialog's position and size in pixels; an empty value keeps the default
	/// (centred on the owner, 640 x 420).
	/// </summary>
	public class DialogLayout
	{
		public DialogLayout(string left, string top, string width, string height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
		}

		public string Left { get; }
		public string Top { get; }
		public string Width { get; }
		public string Height { get; }
	}
}
