using System;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ValdaBex
{
	// The mail inspector's left subpane: tracking of this mail on or off.
	public class ADXOlForm1 : AddinExpress.OL.ADXOlForm, IEmailFormArea
	{
		private CheckBox btnTracking;

		public ADXOlForm1()
		{
			this.btnTracking = new CheckBox();
			this.btnTracking.Appearance = Appearance.Button;
			this.btnTracking.Dock = DockStyle.Fill;
			this.btnTracking.CheckedChanged += new EventHandler(this.btnTracking_CheckedChanged);
			this.Controls.Add(this.btnTracking);
			this.ClientSize = new System.Drawing.Size(140, 40);
			this.Text = "ValdaBex";
			ShowAvailability(AvailabilityManager.Instance.IsAvailable);
		}

		private Outlook.MailItem MailItem
		{
			get { return (Outlook.MailItem)((Outlook.Inspector)InspectorObj).CurrentItem; }
		}

		public Outlook.UserProperties ItemUserProperties
		{
			get { return MailItem.UserProperties; }
		}

		public bool DoProcess
		{
			get { return btnTracking.Checked; }
		}

		public bool StartProcessing()
		{
			CollectRecipients collect = new CollectRecipients(MailItem);
			Outlook.UserProperties ups = ItemUserProperties;
			Outlook.UserProperty up = ups.Item(ProcessSentItems.USERPROPERTY_HTMLSNIPPET) ??
				ups.Add(ProcessSentItems.USERPROPERTY_HTMLSNIPPET, Outlook.OlUserPropertyType.olText, false, Type.Missing);
			using (_COM comp = new _COM(up))
			{
				up.Value = collect.GetHtmlSnippet();
			}
			new BodyConverter(MailItem).InjectSnippetFromProperty();
			collect.RebuildAddresses(true);
			return false;
		}

		public void Save()
		{
			MailItem.Save();
		}

		public void ProhibitRtfAndWinmailDat()
		{
			if (MailItem.BodyFormat == Outlook.OlBodyFormat.olFormatRichText)
				MailItem.BodyFormat = Outlook.OlBodyFormat.olFormatHTML;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			AvailabilityManager.Instance.AvailabilityChanged += AvailabilityChanged;
			((IHarnessProcessorContainer)AddinModule).HarnessProcessor.Register(this);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			AvailabilityManager.Instance.AvailabilityChanged -= AvailabilityChanged;
			((IHarnessProcessorContainer)AddinModule).HarnessProcessor.Unregister(this);
			base.OnFormClosed(e);
		}

		private void AvailabilityChanged(object sender, AvailabilityChangedEventArgs e)
		{
			ShowAvailability(e.IsAvailable);
		}

		private void ShowAvailability(bool isAvailable)
		{
			btnTracking.Visible = Properties.Settings.Default.Tracking_Visible;
			btnTracking.Checked = isAvailable && Properties.Settings.Default.Tracking_Enabled;
			btnTracking.Text = btnTracking.Checked ? "Tracking on" : "Tracking off";
		}

		private void btnTracking_CheckedChanged(object sender, EventArgs e)
		{
			if (btnTracking.Checked && AvailabilityManager.Instance.IsUndefined)
			{
				using (frmOptionDialog dialog = new frmOptionDialog())
					dialog.ShowDialog(this);
				btnTracking.Checked = AvailabilityManager.Instance.IsAvailable;
			}
			btnTracking.Text = btnTracking.Checked ? "Tracking on" : "Tracking off";
		}
	}
}
