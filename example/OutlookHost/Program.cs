// Example host: does Outlook's part for the GARVETIX add-in, through the stand-ins in stubs/ (see README).
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ValdaBex;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public static class Program
    {
        const string Usage = "usage: OutlookHost send [--untracked] SUBJECT HTML RECIPIENT...  (RECIPIENT: address, \"<address> Name\", ex:Name=address, dl:Name=address,address...)\n"
            + "       OutlookHost options [USER PASSWORD]";

        [STAThread]
        public static int Main(string[] args)
        {
            bool untracked = args.Length > 1 && args[1] == "--untracked";
            int first = untracked ? 2 : 1;
            if (args.Length > 0 && args[0] == "options")
                return ShowOptions(args.Skip(1).ToArray());
            if (args.Length < first + 3 || args[0] != "send")
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            // as Outlook's installer, then Outlook itself, would
            AddinModule.AddinRegister(typeof(AddinModule));
            var app = new Outlook.Application();
            var addin = new AddinModule();
            addin.Connect(app);

            var mail = new Outlook.MailItem(app) { Subject = args[first], HTMLBody = args[first + 1] };
            foreach (string recipient in args.Skip(first + 2))
                mail.Recipients.Add(AddToAddressBook(app.Session, recipient));
            mail.Display();
            if (untracked)
                foreach (CheckBox button in Application.OpenForms.OfType<AddinExpress.OL.ADXOlForm>().SelectMany(f => f.Controls.OfType<CheckBox>()))
                    button.Checked = false;
            mail.Send();

            foreach (string sent in app.Outbox)
                Console.WriteLine("== Sent\n" + sent);
            foreach (object item in app.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderSentMail).Items)
                Console.WriteLine("== Sent Items\n" + item);
            addin.Disconnect();
            return 0;
        }

        // ex:Name=address is an Exchange user, dl:Name=address,... a distribution list: both go into the address book
        static string AddToAddressBook(Outlook.NameSpace session, string recipient)
        {
            int eq = recipient.IndexOf('=');
            if (eq < 0 || !(recipient.StartsWith("ex:") || recipient.StartsWith("dl:")))
                return recipient;
            string name = recipient.Substring(3, eq - 3);
            string[] addresses = recipient.Substring(eq + 1).Split(',');
            session.AddressEntries.Add(recipient.StartsWith("ex:")
                ? new Outlook.AddressEntry(name, "EX", "/o=ValdaBex/ou=Exchange/cn=Recipients/cn=" + name, addresses[0])
                : new Outlook.AddressEntry(name, "MAPIPDL", name, null, addresses.Select(a => new Outlook.AddressEntry(a, "SMTP", a)).ToArray()));
            return name;
        }

        // Outlook's Options dialog with the add-in's pages; given a user and a password, types them in and presses OK
        static int ShowOptions(string[] credentials)
        {
            var app = new Outlook.Application();
            var addin = new AddinModule();
            addin.Connect(app);
            var pages = new Outlook.PropertyPages();
            app.OptionsPagesAdd(pages);

            var window = new Form { Text = "Options", ClientSize = new Size(400, 380), FormBorderStyle = FormBorderStyle.FixedDialog };
            var tabs = new TabControl { Location = new Point(6, 6), Size = new Size(388, 334) };
            var ok = new Button { Text = "OK", Location = new Point(157, 348), DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Location = new Point(238, 348), DialogResult = DialogResult.Cancel };
            var apply = new Button { Text = "Apply", Location = new Point(319, 348), Enabled = false };
            foreach (var page in pages)
            {
                var site = new Outlook.PropertyPageSite { Dock = DockStyle.Fill };
                site.Controls.Add((Control)page.Value);
                site.StatusChange += (s, e) => apply.Enabled = true;
                var tab = new TabPage(page.Key);
                tab.Controls.Add(site);
                tabs.TabPages.Add(tab);
            }
            apply.Click += (s, e) => { ApplyPages(pages); apply.Enabled = false; };
            window.Controls.AddRange(new Control[] { tabs, ok, cancel, apply });
            window.AcceptButton = ok;
            window.CancelButton = cancel;
            if (credentials.Length == 2)
                window.Shown += (s, e) =>
                {
                    TextBox[] boxes = pages.Values.Cast<Control>().SelectMany(p => p.Controls[0].Controls.OfType<TextBox>()).ToArray();
                    boxes[0].Text = credentials[0];
                    boxes[1].Text = credentials[1];
                    ok.PerformClick();
                };
            if (window.ShowDialog() == DialogResult.OK)
                ApplyPages(pages);
            addin.Disconnect();
            return 0;
        }

        static void ApplyPages(Outlook.PropertyPages pages)
        {
            foreach (Outlook.PropertyPage page in pages.Values)
                if (page.Dirty)
                    page.Apply();
        }
    }
}
