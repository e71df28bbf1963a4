using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValdaBex
{
	// The ValdaBex account and the tracking choices, on the options page and in frmOptionDialog.
	public class ValdaBexSettings : UserControl
	{
		private TextBox txtUserName = new TextBox();
		private TextBox txtPassword = new TextBox();
		private CheckBox chkEnabled = new CheckBox();
		private CheckBox chkVisible = new CheckBox();
		private bool credentialsChanged;

		public event EventHandler StatusChanged;

		public ValdaBexSettings()
		{
			Properties.Settings set = Properties.Settings.Default;
			this.Controls.Add(new Label { Text = "User name:", Location = new Point(12, 15), AutoSize = true });
			this.Controls.Add(new Label { Text = "Password:", Location = new Point(12, 45), AutoSize = true });
			this.txtUserName.SetBounds(110, 12, 200, 20);
			this.txtUserName.Text = set.Tracking_UserName;
			this.txtPassword.SetBounds(110, 42, 200, 20);
			this.txtPassword.UseSystemPasswordChar = true;
			this.chkEnabled.SetBounds(12, 80, 300, 20);
			this.chkEnabled.Text = "Track new mail";
			this.chkEnabled.Checked = set.Tracking_Enabled;
			this.chkVisible.SetBounds(12, 105, 300, 20);
			this.chkVisible.Text = "Show the tracking button in new mail";
			this.chkVisible.Checked = set.Tracking_Visible;
			this.Controls.AddRange(new Control[] { txtUserName, txtPassword, chkEnabled, chkVisible });
			this.Size = new Size(383, 140);
			this.txtUserName.TextChanged += new EventHandler(this.Credentials_Changed);
			this.txtPassword.TextChanged += new EventHandler(this.Credentials_Changed);
			this.chkEnabled.CheckedChanged += new EventHandler(this.Setting_Changed);
			this.chkVisible.CheckedChanged += new EventHandler(this.Setting_Changed);
		}

		private void Credentials_Changed(object sender, EventArgs e)
		{
			credentialsChanged = true;
			Setting_Changed(sender, e);
		}

		private void Setting_Changed(object sender, EventArgs e)
		{
			if (StatusChanged != null)
				StatusChanged(this, e);
		}

		public void SaveData()
		{
			if (credentialsChanged)
				AvailabilityManager.Instance.SetCredentials(txtUserName.Text, txtPassword.Text, true);
			credentialsChanged = false;
			Properties.Settings set = Properties.Settings.Default;
			set.Tracking_Enabled = chkEnabled.Checked;
			set.Tracking_Visible = chkVisible.Checked;
			set.Save();
			AvailabilityManager.Instance.RaiseAvailabilityChanged();
		}
	}
}
