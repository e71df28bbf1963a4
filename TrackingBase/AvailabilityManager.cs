using System;
using System.Text;
using System.Security.Cryptography;
using System.Web.Security;

namespace ValdaBex
{
	class AvailabilityManager
	{

		internal static readonly AvailabilityManager Instance = new AvailabilityManager();

		private AvailabilityManager()
		{
		}

		public string UserName
		{
			get
			{
				return Properties.Settings.Default.Tracking_UserName;
			}
		}

		public string UserPassword
		{
			get
			{
				try
				{
					Properties.Settings set = Properties.Settings.Default;

					SymmetricAlgorithm rijndael = new RijndaelManaged();

					byte[] buf;

					buf = GenerateKey(set.Tracking_UserName, rijndael.Key.Length);

					rijndael.Key = buf;

					buf = GenerateKey(set.Tracking_UserName, rijndael.IV.Length);

					rijndael.IV = buf;


					byte[] encrypted = Convert.FromBase64String(set.Tracking_Password);
					buf = rijndael.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length);
					return Convert.ToBase64String(buf).ToLower();
				}
				catch
				{
					return "";
				}
			}
		}

		public bool IsUndefined
		{
			get
			{
				return string.IsNullOrEmpty(UserName);
			}
		}

		public bool IsAvailable
		{
			get
			{
				return (string.IsNullOrEmpty(UserName) == false);
			}
		}

		public void SetCredentials(string userName, string password, bool UICheck)
		{
			WebServiceWrapper ws = new WebServiceWrapper();
			string passwordHash = FormsAuthentication.HashPasswordForStoringInConfigFile("salty" + password, "SHA1").ToLower();

			if (UICheck)
			{
				string userValidation;
				try
				{
					userValidation = ws.SendData(string.Format(ValdaBex.Properties.Settings.Default.PostDataCheck_FormatString,
						userName, passwordHash));
				}
				catch (Exception)
				{
					userValidation = null;
				}

				switch (userValidation)
				{
					case "1":
						break;
					case "2":
						System.Windows.Forms.MessageBox.Show(ValdaBex.Properties.Resources.NotifyUser_PasswordInvalid_Invalid,
							ValdaBex.Properties.Resources.NotifyUser_PasswordInvalid_Caption,
							System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Stop);
						return;
					case "3":
						if (System.Windows.Forms.MessageBox.Show(ValdaBex.Properties.Resources.NotifyUser_PasswordInvalid_AccountInactive,
							ValdaBex.Properties.Resources.NotifyUser_PasswordInvalid_Caption,
							System.Windows.Forms.MessageBoxButtons.OKCancel,
							System.Windows.Forms.MessageBoxIcon.Stop,
							System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Cancel)
							return;
						break;
					default:
						if (System.Windows.Forms.MessageBox.Show(ValdaBex.Properties.Resources.NotifyUser_PasswordInvalid_Unknown,
							ValdaBex.Properties.Resources.NotifyUser_PasswordInvalid_Caption,
							System.Windows.Forms.MessageBoxButtons.OKCancel,
							System.Windows.Forms.MessageBoxIcon.Stop,
							System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Cancel)
							return;
						break;
				}
			}

			byte[] encryptedData = Convert.FromBase64String(passwordHash.ToUpper());

			Properties.Settings set = ValdaBex.Properties.Settings.Default;

			set.Tracking_UserName = userName;

			SymmetricAlgorithm rijndael = new RijndaelManaged();

			byte[] buf;
			buf = GenerateKey(userName, rijndael.Key.Length);

			rijndael.Key = buf;

			buf = GenerateKey(userName, rijndael.IV.Length);

			rijndael.IV = buf;

			set.Tracking_Password = Convert.ToBase64String(rijndael.CreateEncryptor().TransformFinalBlock(encryptedData, 0, encryptedData.Length));
			set.Save();
		}

		private static byte[] GenerateKey(string userName, int keyLen)
		{
			byte[] resultB = new byte[keyLen];
			byte[] userNameB = Encoding.UTF8.GetBytes(userName);
			int i = 0, j = 0;
			while (i < keyLen)
			{
				if (j >= userNameB.Length)
					j = 0;

				resultB[i] = userNameB[j];
				i++;
				j++;
			}
			return resultB;
		}

		public  void RaiseAvailabilityChanged()
		{
			if (_AvailabilityChanged != null)
				_AvailabilityChanged(this, new AvailabilityChangedEventArgs(IsAvailable));
		}

		private event EventHandler<AvailabilityChangedEventArgs> _AvailabilityChanged;
		public event EventHandler<AvailabilityChangedEventArgs> AvailabilityChanged
		{
			add
			{
				_AvailabilityChanged += value;
			}
			remove
			{
				_AvailabilityChanged -= value;
			}
		}
	}

	public class AvailabilityChangedEventArgs : EventArgs
	{
		internal AvailabilityChangedEventArgs(bool IsAvailable)
		{
			isAvailable = IsAvailable;
		}

		public bool IsAvailable
		{
			get
			{
				return isAvailable;
			}
		}
		private bool isAvailable;
	}
}
