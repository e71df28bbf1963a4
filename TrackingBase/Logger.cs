using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ValdaBex
{
	public static class Logger
	{
		public static void Log(string type, string message)
		{
			try
			{
				string logPath = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("windir"), "garvetix.log");
				System.IO.File.AppendAllText(logPath,
					"---------------" + type + "--------------------" + System.Environment.NewLine +
					   DateTime.Now.ToString() + "-->" + message + System.Environment.NewLine);			
			}
			catch { }
		}
	}
}
