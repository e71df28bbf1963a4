using System.ComponentModel;
using AddinExpress.MSO;

namespace ValdaBex
{
	public class OutlookItemEvents : ADXOutlookItemEvents
	{
		public OutlookItemEvents(ADXAddinModule module) : base(module)
		{
		}

		public override void ProcessSend(CancelEventArgs e)
		{
			e.Cancel = ((IHarnessProcessorContainer)this.Module).HarnessProcessor.CancelOnItemSend(this.ItemObj);
		}
	}
}
