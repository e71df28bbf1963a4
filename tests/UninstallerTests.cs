using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class UninstallerTests
    {
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        static string Script(string dir, string name, int exitCode)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "#!/bin/sh\necho \"$@\" > \"$0.args\"\nexit " + exitCode + "\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Uninstall + name))
                key.SetValue("UninstallString", path);
            return path;
        }

        static int RunUninstaller()
        {
            var run = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DTRIuninstaller.exe")) { UseShellExecute = false });
            run.WaitForExit();
            return run.ExitCode;
        }

        [Fact]
        public void RunsEachOldUninstallerSilentlyAndFailsWhenOneFails()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                string addin = Script(dir, "ValdaBex Outlook Add-in_is1", 0);
                string tracker = Script(dir, "ValdaBex Background Tracker_is1", 3);
                Assert.Equal(1, RunUninstaller());
                Assert.Equal("/SILENT\n", File.ReadAllText(addin + ".args"));
                Assert.Equal("/SILENT\n", File.ReadAllText(tracker + ".args"));

                Script(dir, "ValdaBex Background Tracker_is1", 0);
                Assert.Equal(0, RunUninstaller());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(Uninstall + "ValdaBex Outlook Add-in_is1", false);
                Registry.LocalMachine.DeleteSubKeyTree(Uninstall + "ValdaBex Background Tracker_is1", false);
            }
        }
    }
}
