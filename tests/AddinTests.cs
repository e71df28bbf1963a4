using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using ValdaBex;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Tests
{
    public class AddinTests
    {
        const string Html = "<html><head></head><body><p>Hello</p></body></html>";

        [Fact]
        public void TrackedMailLeavesWithSnippetThroughTrackingDomainAndIsRestoredInSentItems()
        {
            Service.SignIn("alice", "secret");
            string[] output = Service.Host("send", "Hi", Html, "bob@example.com", "ex:Eve=eve@corp.example", "dl:Team=t1@example.com,t2@example.com")
                .Split(new[] { "== Sent Items\n" }, StringSplitOptions.None);

            Assert.Contains("To: bob@example.com.readtracker.example; eve@corp.example.readtracker.example; t1@example.com.readtracker.example; t2@example.com.readtracker.example\n", output[0]);
            Assert.Matches("<body><img src=\"www.readtracker.example/t/[0-9a-f]{32}.gif\" width=\"1\" height=\"1\"><p>Hello", output[0]);
            Assert.Equal("To: bob@example.com; eve@corp.example; t1@example.com; t2@example.com\nSubject: Hi\n\n" + Html + "\n", output[1]);
        }

        [Fact]
        public void UntrackedMailLeavesUnchanged()
        {
            Service.SignIn("alice", "secret");
            string output = Service.Host("send", "--untracked", "Hi", Html, "bob@example.com");

            Assert.StartsWith("== Sent\nTo: bob@example.com\nSubject: Hi\n\n" + Html + "\n", output);
        }

        [Fact]
        public void OptionsPageSavesCheckedCredentials()
        {
            Service.SignIn("nobody", "x");
            Service.Host("options", "alice", "secret");

            Assert.Equal("alice", AvailabilityManager.Instance.UserName);
            string sha1 = string.Concat(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("saltysecret")).Select(b => b.ToString("x2")));
            Assert.Equal(sha1, AvailabilityManager.Instance.UserPassword);
        }

        [Fact]
        public void CredentialsThatTheServiceRefusesAreKeptOnlyWhenTheUserInsists()
        {
            Service.SignIn("nobody", "x");
            Func<bool> shown = Service.OnForm("MessageBoxForm", f => f.DialogResult = DialogResult.OK);
            Service.Host("options", "alice", "wrong");
            Assert.True(shown());
            Assert.Equal("nobody", AvailabilityManager.Instance.UserName);

            shown = Service.OnForm("MessageBoxForm", f => f.DialogResult = DialogResult.OK);
            Service.Host("options", "carol", "pw");
            Assert.True(shown());
            Assert.Equal("carol", AvailabilityManager.Instance.UserName);

            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 9);
            shown = Service.OnForm("MessageBoxForm", f => f.DialogResult = DialogResult.Cancel);
            Service.Host("options", "alice", "secret");
            WebRequest.DefaultWebProxy = proxy;
            Assert.True(shown());
            Assert.Equal("carol", AvailabilityManager.Instance.UserName);
        }

        [Fact]
        public void TrackingSwitchedOnWithoutCredentialsOpensTheOptionDialog()
        {
            ValdaBex.Properties.Settings.Default.Tracking_UserName = "";
            var app = new Outlook.Application();
            var addin = new AddinModule();
            addin.Connect(app);
            var mail = new Outlook.MailItem(app) { HTMLBody = Html };
            mail.Display();
            CheckBox button = Application.OpenForms.OfType<ADXOlForm1>().Single().Controls.OfType<CheckBox>().Single();
            Assert.False(button.Checked);

            Func<bool> shown = Service.OnForm("frmOptionDialog", dialog =>
            {
                TextBox[] boxes = dialog.Controls.OfType<ValdaBexSettings>().Single().Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "alice";
                boxes[1].Text = "secret";
                dialog.AcceptButton.PerformClick();
            });
            button.Checked = true;

            Assert.True(shown());
            Assert.True(button.Checked);
            Assert.Equal("alice", AvailabilityManager.Instance.UserName);
            mail.GetInspector.Close();
            addin.Disconnect();
        }

        [Theory]
        [InlineData("<html><body class=\"a\">x</body></html>", "<html><body class=\"a\">Sx</body></html>")]
        [InlineData("<html><!-- <body> --><BODY>x</BODY></html>", "<html><!-- <body> --><BODY>Sx</BODY></html>")]
        [InlineData("<p>x</p>", "<p>x</p>S")]
        public void SnippetGoesRightAfterTheBodyTagAndIsRestored(string html, string expected)
        {
            var mail = new Outlook.MailItem(new Outlook.Application()) { HTMLBody = html };
            mail.UserProperties.Add(ProcessSentItems.USERPROPERTY_HTMLSNIPPET, Outlook.OlUserPropertyType.olText, false, null).Value = "<img src=\"http://t.example/1.gif\">";

            new BodyConverter(mail).InjectSnippetFromProperty();
            Assert.Equal(expected.Replace("S", "<img src=\"t.example/1.gif\">"), mail.HTMLBody);
            Assert.True(new BodyConverter(mail).RestoreHtmlBackup());
            Assert.Equal(html, mail.HTMLBody);
        }

        [Fact]
        public void AddressesAreRoutedThroughTheTrackingDomainAndBack()
        {
            var mail = new Outlook.MailItem(new Outlook.Application());
            mail.Recipients.Add("<bob@example.com> Bob");
            mail.Recipients.Add("carol@example.com").Type = 2;
            Assert.False(new CollectRecipients(mail).RebuildAddresses(false));

            Assert.True(new CollectRecipients(mail).RebuildAddresses(true));
            Assert.Equal(new[] { "Bob <bob@example.com.readtracker.example> 1", "carol@example.com.readtracker.example <carol@example.com.readtracker.example> 2" },
                mail.Recipients.Select(r => r.Name + " <" + r.Address + "> " + r.Type));

            Assert.True(new CollectRecipients(mail).RebuildAddresses(false));
            Assert.Equal(new[] { "Bob <bob@example.com> 1", "carol@example.com <carol@example.com> 2" }, mail.Recipients.Select(r => r.Name + " <" + r.Address + "> " + r.Type));
        }
    }
}
