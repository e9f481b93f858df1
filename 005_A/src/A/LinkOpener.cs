using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace A
{
	/// <summary>
	/// Opens web and help addresses, and mail addresses, with the system's opener.
	/// </summary>
	public class LinkOpener
	{
		public static void OpenLink(Control owner, string address)
		{
			Open(address);
		}

		public static void OpenMail(Control owner, string address)
		{
			Open("mailto:" + address);
		}

		/// <summary>
		/// Windows opens an address itself. Mono's hand-over to the desktop opens nothing, so
		/// elsewhere the desktop's opener, xdg-open, is started with it (quoted, as a '#' would
		/// end the argument).
		/// </summary>
		private static void Open(string address)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				Process.Start("xdg-open", "\"" + address + "\"");
			else
				Process.Start(address);
		}
	}

	/// <summary>
	/// Passes a help request (F1) that a control leaves unhandled on to its parent, and on up,
	/// as .NET does; Mono raises it on the focused control only. A control with a handler passes
	/// nothing on under .NET, so there the request still reaches one handler.
	/// </summary>
	public static class HelpForwarder
	{
		private static readonly MethodInfo raise = typeof(Control).GetMethod("OnHelpRequested",
			BindingFlags.NonPublic | BindingFlags.Instance);

		/// <summary>
		/// Attaches the forwarding to every control inside root.
		/// </summary>
		public static void Attach(Control root)
		{
			foreach (Control child in root.Controls)
			{
				child.HelpRequested += new HelpEventHandler(PassOn);
				Attach(child);
			}
		}

		private static void PassOn(object sender, HelpEventArgs e)
		{
			Control parent = ((Control)sender).Parent;
			if (!e.Handled && parent != null)
				raise.Invoke(parent, new object[] { e });
		}
	}

	/// <summary>
	/// Writes a mail to a recipient in the system's mail program.
	/// </summary>
	public class MailComposer
	{
		private string address = string.Empty;

		public void SetRecipient(string address, string name, bool flag)
		{
			this.address = address;
		}

		public void Compose(string subject, string body)
		{
			StringBuilder mail = new StringBuilder(address);
			mail.Append("?subject=").Append(System.Uri.EscapeDataString(subject));
			mail.Append("&body=").Append(System.Uri.EscapeDataString(body));
			LinkOpener.OpenMail(null, mail.ToString());
		}
	}

	/// <summary>
	/// The program's product values: its product name, which every web and help address
	/// starts from, and its product code.
	/// </summary>
	public class AppInfo
	{
		public static string ProductName = Application.ProductName;
		public static int ProductCode = PitchSettings.PrimaryId;
	}

	/// <summary>
	/// Completion arguments of the web service calls.
	/// </summary>
	public class UZ : System.EventArgs
	{
	}

	public class DZ : System.EventArgs
	{
	}
}
