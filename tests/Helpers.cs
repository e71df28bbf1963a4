using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using ValdaBex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // the web-service stand-in, reached as through http_proxy, with an active and an inactive account
    static class Service
    {
        // stops when this process ends and closes its input
        static readonly Process service;

        static Service()
        {
            service = Process.Start(new ProcessStartInfo("sh", "-c \"python3 tracking_service.py 0 alice:secret carol:pw:inactive & read x; kill $!\"")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
            int port = int.Parse(service.StandardOutput.ReadLine().Split(':').Last());
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
            Environment.SetEnvironmentVariable("windir", Path.GetTempPath());
        }

        public static void SignIn(string user, string password)
        {
            AvailabilityManager.Instance.SetCredentials(user, password, false);
            ValdaBex.Properties.Settings.Default.Tracking_Enabled = true;
        }

        public static string Host(params string[] args)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Assert.Equal(0, OutlookHost.Program.Main(args));
            return output.ToString();
        }

        // acts on the next form of that type to show, from within the modal loop that shows it; tells whether one showed
        public static Func<bool> OnForm(string typeName, Action<Form> act)
        {
            bool shown = false;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                shown = true;
                act(form);
            };
            timer.Start();
            return () => { timer.Dispose(); return shown; };
        }
    }
}
