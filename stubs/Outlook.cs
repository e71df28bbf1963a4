// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook) and Office Core: Outlook is not to be had here.
// Only the members that the add-in and the example host call; a mail's properties live in a MAPI stand-in object (Mapi.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MAPIStub;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoFalse = 0, msoTrue = -1 }
}

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlUserPropertyType { olText = 1, olNumber = 3 }
    public enum OlBodyFormat { olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }
    public enum OlDefaultFolders { olFolderSentMail = 5 }
    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
    public delegate void ItemEvents_10_SendEventHandler(ref bool Cancel);

    public interface _Application { NameSpace Session { get; } }

    public class Application : _Application
    {
        public NameSpace Session { get; } = new NameSpace();
        public Action<Inspector> NewInspector, InspectorActivate, InspectorDeactivate, InspectorClose;
        public ApplicationEvents_11_ItemSendEventHandler ItemSend;
        public Action<PropertyPages> OptionsPagesAdd;
        // what left through the transport, as it left
        public readonly List<string> Outbox = new List<string>();
    }

    public class NameSpace
    {
        readonly MAPIFolder sentMail = new MAPIFolder();
        public object MAPIOBJECT { get; } = new MapiSession();
        // the address book that recipients' names are resolved against
        public readonly List<AddressEntry> AddressEntries = new List<AddressEntry>();
        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder) => sentMail;
    }

    public class MAPIFolder
    {
        public Items Items { get; } = new Items();
    }

    public class Items : List<object>
    {
        public event Action<object> ItemAdd;

        public new void Add(object item)
        {
            base.Add(item);
            ItemAdd?.Invoke(item);
        }
    }

    public class Inspector
    {
        readonly Application application;

        public Inspector(Application application, object item)
        {
            this.application = application;
            CurrentItem = item;
        }

        public object CurrentItem { get; }

        public void Display()
        {
            application.NewInspector?.Invoke(this);
            application.InspectorActivate?.Invoke(this);
        }

        public void Close()
        {
            application.InspectorDeactivate?.Invoke(this);
            application.InspectorClose?.Invoke(this);
        }
    }

    public interface ItemEvents_10_Event { event ItemEvents_10_SendEventHandler Send; }

    public class MailItem : ItemEvents_10_Event
    {
        readonly MapiProp message = new MapiProp { Props = { [MapiProp.PR_INTERNET_CPID] = 65001 } };
        ItemEvents_10_SendEventHandler send;

        public MailItem(Application application)
        {
            Application = application;
            Recipients = new Recipients(application.Session);
            GetInspector = new Inspector(application, this);
        }

        public Application Application { get; }
        public NameSpace Session => Application.Session;
        public Inspector GetInspector { get; }
        public Recipients Recipients { get; }
        public UserProperties UserProperties { get; } = new UserProperties();
        public object MAPIOBJECT => message;
        public string Subject { get; set; }
        public OlBodyFormat BodyFormat { get; set; } = OlBodyFormat.olFormatHTML;
        public bool Sent { get; private set; }

        public string HTMLBody
        {
            get => message.Props.TryGetValue(MapiProp.PR_HTML, out object html) ? Encoding().GetString((byte[])html) : "";
            set => message.Props[MapiProp.PR_HTML] = Encoding().GetBytes(value);
        }

        Encoding Encoding() => System.Text.Encoding.GetEncoding((int)message.Props[MapiProp.PR_INTERNET_CPID]);

        event ItemEvents_10_SendEventHandler ItemEvents_10_Event.Send { add => send += value; remove => send -= value; }

        public void Display() => GetInspector.Display();

        // the stand-in keeps every change at once
        public void Save() { }

        // Outlook's order: the item's Send, then the application's ItemSend, either may cancel; then the mail leaves,
        // its inspector closes and it lands in Sent Items.
        public void Send()
        {
            bool cancel = false;
            send?.Invoke(ref cancel);
            if (!cancel)
                Application.ItemSend?.Invoke(this, ref cancel);
            if (cancel)
                return;
            Sent = true;
            Application.Outbox.Add(ToString());
            GetInspector.Close();
            Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items.Add(this);
        }

        public override string ToString() => "To: " + string.Join("; ", Recipients.Select(r => r.Address)) + "\nSubject: " + Subject + "\n\n" + HTMLBody;
    }

    public class Recipients : List<Recipient>
    {
        readonly NameSpace session;

        public Recipients(NameSpace session) { this.session = session; }

        public Recipient Item(int index) => this[index - 1];

        public void Remove(int index) => RemoveAt(index - 1);

        // "<address> Name" is that address; another name is looked up in the address book, else taken as an SMTP address
        public Recipient Add(string Name)
        {
            int end = Name.StartsWith("<") ? Name.IndexOf('>') : -1;
            AddressEntry entry = end > 0 ? new AddressEntry(Name.Substring(end + 1).Trim(), "SMTP", Name.Substring(1, end - 1))
                : session.AddressEntries.Find(e => e.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)) ?? new AddressEntry(Name, "SMTP", Name);
            var recipient = new Recipient { Name = entry.Name, Type = 1, AddressEntry = entry };
            base.Add(recipient);
            return recipient;
        }

        public bool ResolveAll() => true;
    }

    public class Recipient
    {
        public string Name { get; set; }
        public int Type { get; set; }
        public AddressEntry AddressEntry { get; set; }
        public string Address => AddressEntry.Address;
    }

    // Type is "SMTP", "EX" (an Exchange user: address is its X500 name) or "MAPIPDL" (a distribution list of members).
    public class AddressEntry
    {
        public AddressEntry(string name, string type, string address, string smtpAddress = null, params AddressEntry[] members)
        {
            Name = name;
            Type = type;
            Address = address;
            MapiProp entry = type == "MAPIPDL" ? new DistList() : new MapiProp();
            entry.Props[MapiProp.PR_DISPLAY_NAME] = name;
            smtpAddress = smtpAddress ?? (type == "SMTP" ? address : null);
            if (smtpAddress != null)
                entry.Props[MapiProp.PR_SMTP_ADDRESS] = smtpAddress;
            if (type == "EX")
                entry.Props[MapiProp.PR_EMS_AB_PROXY_ADDRESSES] = new[] { "X500:" + address, "SMTP:" + smtpAddress };
            foreach (AddressEntry member in members)
                ((DistList)entry).Members.Add(member.MAPIOBJECT);
            MAPIOBJECT = entry;
        }

        public string Name { get; }
        public string Type { get; }
        public string Address { get; }
        public MapiProp MAPIOBJECT { get; }
    }

    public class UserProperties : List<UserProperty>
    {
        // by 1-based index, or by name (null when there is none)
        public UserProperty Item(object Index) => Index is int i ? this[i - 1] : Find(p => p.Name == (string)Index);

        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat)
        {
            var property = new UserProperty { Name = Name, Type = Type };
            base.Add(property);
            return property;
        }

        public void Remove(int Index) => RemoveAt(Index - 1);
    }

    public class UserProperty
    {
        object value;
        public string Name { get; set; }
        public OlUserPropertyType Type { get; set; }
        // a number is kept as a double, as Outlook does
        public object Value { get => value; set => this.value = Type == OlUserPropertyType.olNumber ? Convert.ToDouble(value) : value; }
    }

    public interface PropertyPage
    {
        bool Dirty { get; }
        void Apply();
    }

    // the pages that add-ins add to the Options dialog, by title
    public class PropertyPages : Dictionary<string, object>
    {
        public void Add(object Page, string Title) => base.Add(Title, Page);
    }

    // the Options dialog's frame around one page: a page tells it that it changed
    public class PropertyPageSite : System.Windows.Forms.Panel
    {
        public event EventHandler StatusChange;
        public void OnStatusChange() => StatusChange?.Invoke(this, EventArgs.Empty);
    }
}
