using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using RALDEDEX;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Web;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace ValdaBex
{
	class RecipientInfo
	{
		public string Name;
		public string Address;
		public int Type;
	}

	public struct _COM : IDisposable
	{
		private Object _value;
		public _COM(Object value)
		{
			_value = value;
		}

		public void Dispose()
		{
			if (_value != null && Marshal.IsComObject(_value))
			{
				Marshal.ReleaseComObject(_value);
			}
		}
	}

	class CollectRecipients
	{
		private const uint PR_EMS_AB_PROXY_ADDRESSES = 0x800F101E;
		private const uint PR_SMTP_ADDRESS = 0x39FE001E;

		public string GetHtmlSnippet()
		{
			WebServiceWrapper webService = new WebServiceWrapper();
			string buf = string.Format(Properties.Settings.Default.PostDataGetUrl_FormatString,
					UrlEncode(ValdaBex.AvailabilityManager.Instance.UserName),
					UrlEncode(ValdaBex.AvailabilityManager.Instance.UserPassword),
					string_to,
					UrlEncode(currentItem.Subject),
					UrlEncode(this.GetMessageID()));
			return webService.SendData(buf);
		}

		private string GetMessageID()
		{
			return "";
		}

		private Outlook.MailItem currentItem = null;
		private string string_to = null;
		StringBuilder str_to = null;
		bool bOfflineAddressDetected = false;
		bool bOnlineAddressDetected = false;
		bool bAddressListDetected = false;
		List<RecipientInfo> recInfo = null;

		private void AppendAddressToNotification(string address)
		{
			if (str_to == null)
				str_to = new StringBuilder(UrlEncode(address));
			else
			{
				str_to.Append(Properties.Settings.Default.PostData_SmtpAddressSeparator);
				str_to.Append(UrlEncode(address));
			}
		}

		public CollectRecipients(Outlook.MailItem item)
		{
			bAddressListDetected = true;
			recInfo = new List<RecipientInfo>();


			currentItem = item;
			NameSpace session;
			Recipients recipients = item.Recipients;
			using (_COM recipientsCOM = new _COM(recipients))
			{
				for (int i = 1; i <= recipients.Count; i++)
				{
					Recipient rec = recipients.Item(i);
					using (_COM recCOM = new _COM(rec))
					{
						AddressEntry ae = rec.AddressEntry;
						using (_COM aeCOM = new _COM(ae))
						{

							string address = null;

							if (ae.Type == "MAPIPDL")	//auto expand address list contents
							{
								session = currentItem.Session;
								using (_COM sessionCOM = new _COM(session))
								{
									Object m = session.GetType().InvokeMember("MAPIOBJECT",
										System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
										System.Type.DefaultBinder, session, null);

									AdrBookUtil util = new AdrBookUtil(m);
									try
									{
										string[] distributionList = util.GetSmtpAddressesByDistributionList(ae.MAPIOBJECT).Split(new char[] { '\n' });

										int len = distributionList.Length;
										if ((len & 1) == 1)
											len--;
										for (int j = 0; j < len; j += 2)
										{
											string distributionListAddress = distributionList[j + 1];
											if (!string.IsNullOrEmpty(distributionListAddress))
											{
												RecipientInfo ri = new RecipientInfo();
												ri.Address = distributionListAddress;
												ri.Name = distributionList[j];
												ri.Type = rec.Type;
												recInfo.Add(ri);
												AppendAddressToNotification(distributionListAddress);
											}
										}
										if (this.bAddressListDetected == false)
											this.bAddressListDetected = true;

									}
									finally
									{
										if(util != null)
											util.Dispose();
									}
								}
							}
							else if (ae.Type == "EX")
							{
								//for exchange try to resolve email address
								Object mapiObject = ae.MAPIOBJECT;
								string[] addresses = MAPI.GetMAPIProperties(mapiObject, PR_EMS_AB_PROXY_ADDRESSES);
								if (addresses != null)
									foreach (string a in addresses)
									{
										if (a.StartsWith("SMTP:", StringComparison.InvariantCultureIgnoreCase))
										{
											address = a.Substring(5).Trim();
											break;
										}
									}
								if (address == null)
									address = MAPI.GetMAPIPropertyString(mapiObject, PR_SMTP_ADDRESS);
							}
							else
								address = ae.Address;

							if (!string.IsNullOrEmpty(address))
							{
								RecipientInfo ri = new RecipientInfo();
								ri.Name = rec.Name;
								bool hostfy = (ri.Name.Equals(address));

								if (address.EndsWith(Properties.Settings.Default.EmailServerDomain, StringComparison.InvariantCultureIgnoreCase))
								{
									address = address.Substring(0, address.Length - Properties.Settings.Default.EmailServerDomain.Length);
									if (this.bOfflineAddressDetected == false)
										this.bOfflineAddressDetected = true;
								}
								else
								{
									if (this.bOnlineAddressDetected == false)
										this.bOnlineAddressDetected = true;
								}
								ri.Address = address;

								if (hostfy == true)
									ri.Name = address;
								ri.Type = rec.Type;

								recInfo.Add(ri);
								AppendAddressToNotification(address);
							}
						}
					}
				}
			}

			string_to = (str_to == null) ? "" : str_to.ToString();
		}

		public static string UrlEncode(string value)
		{
			return (HttpUtility.UrlEncode(value, System.Text.Encoding.UTF8));
		}

		public bool RebuildAddresses(bool addDomain)
		{
			if (addDomain)
			{
				if (bOnlineAddressDetected == false && this.bAddressListDetected == false)
					return false;
			}
			else
			{
				if (bOfflineAddressDetected == false)
					return false;
			}

			Recipients rec = currentItem.Recipients;
			using (_COM recCOM = new _COM(rec))
			{
				while (rec.Count > 0)
					rec.Remove(1);


				foreach (RecipientInfo ri in recInfo)
				{
					string address = ri.Address;

					bool hostified = ri.Name.IndexOf('@') < 0 && (address.Trim().Equals(ri.Name.Trim(), StringComparison.InvariantCultureIgnoreCase) == false);
					if (addDomain)
						address += Properties.Settings.Default.EmailServerDomain;

					string address2 = hostified ? string.Format("<{0}> {1}", address, ri.Name) : address;

					Recipient nrec = rec.Add(address2);
					using (_COM nrecCOM = new _COM(nrec))
					{
						nrec.Type = ri.Type;
					}
				}
				rec.ResolveAll();
			}


			if (this.bAddressListDetected == true)
				this.bAddressListDetected = false;
			if (addDomain)
			{
				this.bOfflineAddressDetected = true;
				this.bOnlineAddressDetected = false;
			}
			else
			{
				this.bOnlineAddressDetected = true;
				this.bOfflineAddressDetected = false;
			}
			return true;
		}


	}
}
