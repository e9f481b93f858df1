using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriDor.PersonalVoice
{
	/// <summary>
	/// Drives the welcome dialog's pages: shows one page at a time with Back and Next buttons of
	/// its own and the dialog's close button as Cancel, and morphs and plays the recording.
	/// </summary>
	public class MorphController
	{
		private Control host;
		private Button back = new Button();
		private Button next = new Button();
		private Button cancel;
		private ArrayList pages = new ArrayList();
		private ArrayList shownHandlers = new ArrayList();
		private int page;
		private VoiceMorphEngine voiceMorph;
		private MorphSample morphed;

		/// <summary>
		/// Back and Next go to the left of the cancel button; StartMorph renders into morphed.
		/// </summary>
		public MorphController(Control host, Button cancel, VoiceMorphEngine voiceMorph, MorphSample morphed)
		{
			this.host = host;
			this.cancel = cancel;
			this.voiceMorph = voiceMorph;
			this.morphed = morphed;
			back.Bounds = new Rectangle(cancel.Left - 2 * (cancel.Width + 8), cancel.Top, cancel.Width, cancel.Height);
			back.Text = "< Back";
			back.Click += new EventHandler(this.Back_Click);
			next.Bounds = new Rectangle(cancel.Left - cancel.Width - 8, cancel.Top, cancel.Width, cancel.Height);
			next.Text = "Next >";
			next.Click += new EventHandler(this.Next_Click);
			host.Controls.Add(back);
			host.Controls.Add(next);
		}

		/// <summary>
		/// Adds a page made of controls; shown (may be null) is called each time it is shown.
		/// </summary>
		public void AddPage(EventHandler shown, params Control[] controls)
		{
			pages.Add(controls);
			shownHandlers.Add(shown);
		}

		public bool NextEnabled
		{
			set { next.Enabled = value; }
		}

		public bool BackEnabled
		{
			set { back.Enabled = value; }
		}

		public bool CancelEnabled
		{
			set { cancel.Enabled = value; }
		}

		public void ShowPage(int index)
		{
			for (int i = 0; i < pages.Count; i++)
			{
				foreach (Control control in (Control[])pages[i])
					control.Visible = i == index;
			}
			page = index;
			UpdateStatus();
			EventHandler shown = (EventHandler)shownHandlers[index];
			if (shown != null)
				shown(this, EventArgs.Empty);
		}

		public void GoBack()
		{
			ShowPage(page - 1);
		}

		/// <summary>
		/// Sets the buttons for the page shown: Back after the first page, Next before the last,
		/// Cancel always.
		/// </summary>
		public void UpdateStatus()
		{
			back.Enabled = page > 0;
			next.Enabled = page < pages.Count - 1;
			cancel.Enabled = true;
		}

		public void StartMorph(MorphSample sample)
		{
			voiceMorph.Morph(sample.FileName, morphed.FileName);
		}

		public void StartPlay(MorphSample sample)
		{
			voiceMorph.Play(sample.FileName, host, MorphSettings.MainSettings.PlaybackDevice, 1.0);
		}

		private void Back_Click(object sender, EventArgs e)
		{
			GoBack();
		}

		private void Next_Click(object sender, EventArgs e)
		{
			ShowPage(page + 1);
		}
	}
}
