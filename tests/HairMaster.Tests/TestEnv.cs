using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Bradanor.HairMaster.IO;
using Xunit;

namespace HairMaster.Tests
{
	/// <summary>
	/// UI tests share one display and the program's statics: they run one at a time.
	/// </summary>
	[CollectionDefinition("UI", DisableParallelization = true)]
	public class UICollection
	{
	}

	/// <summary>
	/// Loads the shipped preferences and language file as the start does.
	/// </summary>
	public static class TestEnv
	{
		public static void Init()
		{
			// Built for its side effect: the next line reads the preferences through
			// Preferencer.Instance.
			new Preferencer(Path.Combine(Preferencer.CurrentDir, @"Data\preferences.dat"));
			object language = Preferencer.Instance.GetAttribute(XmlNodes.nUSCLocalizationAndPrinting, XmlAttributes.Value);
			// The language comes from the preferences. The flag byte combines Description and
			// HelpTopicID.
			Localizer.Instance = new Localizer(language.ToString(),
				(byte)(XmlAttributes.Description | XmlAttributes.HelpTopicID));
		}

		/// <summary>
		/// Answers every message box shown until the watcher is disposed.
		/// </summary>
		public static MessageWatcher Answer(DialogResult answer)
		{
			return new MessageWatcher(answer);
		}

		/// <summary>
		/// The first control of type T below the parent, depth first.
		/// </summary>
		public static T Find<T>(Control parent) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				// A child is checked before its descendants. Returns null when nothing matches.
				T found = c as T ?? Find<T>(c);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Lets the forms handle their messages for a while.
		/// </summary>
		public static void DoEvents(int milliseconds = 100)
		{
			// Pumps at least once, even for zero or negative times. The 5 ms sleep keeps the loop
			// from spinning.
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			do
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(5);
			}
			while (DateTime.Now < end);
		}
	}

	/// <summary>
	/// Watches the open forms: records and answers message boxes, and runs an
	/// action on each new form of a given type.
	/// </summary>
	public class MessageWatcher : IDisposable
	{
		/// <summary>
		/// This timer ticks on the UI thread, including inside a modal dialog's loop. That is how
		/// boxes shown by ShowDialog get answered.
		/// </summary>
		private readonly Timer m_timer = new Timer();
		private readonly DialogResult m_answer;
		private readonly List<Form> m_known = new List<Form>();
		private readonly List<KeyValuePair<Type, Action<Form>>> m_handlers = new List<KeyValuePair<Type, Action<Form>>>();

		public readonly List<string> Texts = new List<string>();

		public MessageWatcher(DialogResult answer)
		{
			m_answer = answer;
			// Forms already open at construction are never handled.
			foreach (Form f in Application.OpenForms)
				m_known.Add(f);
			m_timer.Interval = 50;
			m_timer.Tick += OnTick;
			m_timer.Start();
		}

		/// <summary>
		/// Runs the action once on each new form of type T when it shows
		/// (for T = Form: on each new modal form).
		/// </summary>
		public MessageWatcher On<T>(Action<T> action) where T : Form
		{
			m_handlers.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => action((T)f)));
			return this;
		}

		private void OnTick(object sender, EventArgs e)
		{
			// Copied first, because answering or acting on a form can change OpenForms during the
			// loop.
			List<Form> forms = new List<Form>();
			foreach (Form f in Application.OpenForms)
				forms.Add(f);
			foreach (Form f in forms)
			{
				// A hidden form is left until it shows. Each new form is handled only once.
				if (m_known.Contains(f) || !f.Visible)
					continue;
				// A form with a private msgbox_text field is taken to be a message box.
				FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null)
				{
					m_known.Add(f);
					Texts.Add((string)text.GetValue(f));
					// Setting DialogResult closes the modal box with that answer.
					f.DialogResult = m_answer;
					continue;
				}
				foreach (KeyValuePair<Type, Action<Form>> handler in m_handlers)
				{
					// The type Form matches any modal form; other types match by instance. Only
					// the first matching handler runs.
					if (handler.Key == typeof(Form) ? f.Modal : handler.Key.IsInstanceOfType(f))
					{
						m_known.Add(f);
						Action<Form> action = handler.Value;
						// run from the message loop, so that a modal form it opens is watched too
						f.BeginInvoke((MethodInvoker)delegate { action(f); });
						break;
					}
				}
			}
		}

		public void Dispose()
		{
			// After this, message boxes are no longer answered.
			m_timer.Stop();
			m_timer.Dispose();
		}
	}
}
