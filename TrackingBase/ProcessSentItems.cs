using Outlook = Microsoft.Office.Interop.Outlook;
using AddinExpress.MSO;

namespace ValdaBex
{
	public class ProcessSentItems : ADXOutlookItemsEvents
	{
		public ProcessSentItems(ADXAddinModule module) : base(module)
		{
		}

		public override void ProcessItemAdd(object item)
		{
			Outlook.MailItem currentItem = item as Outlook.MailItem;
			if (currentItem == null)
				return;

			try
			{
				if (currentItem.Sent)
				{
					BodyConverter converter = new BodyConverter(currentItem);
					CollectRecipients collect = new CollectRecipients(currentItem);
					
					if(collect.RebuildAddresses(false))
						currentItem.Save();

					if (converter.RestoreHtmlBackup())
						currentItem.Save();
				}
				
			}
			catch 
			{

			}
		}

		public override void ProcessItemChange(object item)
		{

		}

		public override void ProcessItemRemove()
		{

		}

		public const string USERPROPERTY_HTMLSNIPPET = "ValdaBex Html Snippet";
		public const string USERPROPERTY_HTMLBACKUP = "ValdaBex Html Backup";
		public const string USERPROPERTY_TEXTBACKUP = "ValdaBex Plain Text Backup";

	}
}
