using Outlook = Microsoft.Office.Interop.Outlook;

namespace ValdaBex
{
	public interface IHarnessProcessorContainer
	{
		IHarnessProcessor HarnessProcessor { get; }
	}

	public interface IHarnessProcessor
	{
		void Register(IEmailFormArea area);
		void Unregister(IEmailFormArea area);
		bool CancelOnItemSend(object mailObject);
	}

	// the part of a mail's inspector that decides whether the mail is tracked
	public interface IEmailFormArea
	{
		Outlook.UserProperties ItemUserProperties { get; }
		bool DoProcess { get; }
		bool StartProcessing();
		void Save();
		void ProhibitRtfAndWinmailDat();
	}
}
