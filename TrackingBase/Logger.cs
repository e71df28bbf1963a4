using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ValdaBex
{
	public static class Logger
	{
		public static void Log(string type, string p)
		{
			try
			{
				string logPath = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("windir"), "garvetix.log");
				System.IO.File.AppendAllText(logPath,
					"---------------" + type + "--------------------" + System.Environment.NewLine +
					   DateTime.Now.ToString() + "-->" + p + System.Environment.NewLine);			
			}
			catch { }
		}
	}
}
