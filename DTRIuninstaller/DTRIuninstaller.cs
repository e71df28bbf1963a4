using System;
using Microsoft.Win32;
using System.Diagnostics;

namespace UninstallApp
{
    //***** DTRI Uninstall Application
    //***** This app finds the uninstall executable for old versions of DTRI, and uninstalls it (running it with the silent flag).
    class Program
    {
        static void Main()
        {
            int exitCode = UninstallOldDTRI();
            Environment.Exit(exitCode);
        }

        public static int UninstallOldDTRI()
        {
            int didThisFail = 0;
            // Find old installation
            string[] arrPossibleUninstallGUIDs = {
                "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ValdaBex Outlook Add-in_is1",
                "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ValdaBex Background Tracker_is1" };
            foreach (string sUninstallKey in arrPossibleUninstallGUIDs)
            {
                RegistryKey rkApp = Registry.LocalMachine.OpenSubKey(sUninstallKey);
                if (rkApp != null)
                {
                    string sUninstallCommand = rkApp.GetValue("UninstallString").ToString();
                    if (ExecuteCommand(sUninstallCommand, "/SILENT") != 0)
                    {
                        didThisFail = 1;
                    }
                }
            } //end foreach possible installation
            return didThisFail;
        }

        private static int ExecuteCommand(string pathExec, string args)
        {
            Process process = new Process();
            process.StartInfo.FileName = pathExec;
            process.StartInfo.Arguments = args;
            process.Start();

            while (true)
            {
                if (!process.HasExited)
                {
                    // Idle for 1 second so that we don't slam the system
                    System.Threading.Thread.Sleep(1000);

                    // Now check to see if it's completed yet
                    continue;
                }
                else
                {
                    break;
                }
            }
            return process.ExitCode;
        }

        
    }
}
