using System;
using System.Collections.Generic;
using System.Linq;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using AddinExpress.MSO;
using AddinExpress.OL;

namespace ValdaBex
{
    public class HarnessProcessor : IHarnessProcessor
    {
        private const string ITEMID_PROPID = "addin item id";

        private OutlookItemEvents itemEvents;
        private ProcessSentItems itemsEvents;
        private List<IEmailFormArea> regEmailAreas = new List<IEmailFormArea>();
        static int idCount = 0;

        private bool canConnect = true;

        public void Register(IEmailFormArea area)
        {
            if (!regEmailAreas.Contains(area))
            {
                try
                {
                    regEmailAreas.Add(area);
                    Outlook.UserProperty prop = area.ItemUserProperties.Add(ITEMID_PROPID,
                        Outlook.OlUserPropertyType.olNumber, false, null);
                    using (_COM p = new _COM(prop))
                    {
                        prop.Value = System.Threading.Interlocked.Increment(ref idCount);
                    }
                }
                catch
                {
                }
            }
        }

        public void Unregister(IEmailFormArea area)
        {
            regEmailAreas.Remove(area);
        }
        
        static int GetItemID(Outlook.UserProperties prop)
        {
            Outlook.UserProperty p = prop.Item(ITEMID_PROPID);
            using (_COM comp = new _COM(p))
            {
                try
                {
                    return (int)(double)p.Value;
                }
                catch 
                {
                    return 0;
                }
            }

        }

        public bool CancelOnItemSend(Object mailObject)
        {
            try
            {
                Outlook.MailItem m = mailObject as Outlook.MailItem;
                if (m != null)
                {
                    Outlook.UserProperties p = m.UserProperties;
                    int propID;
                    using (_COM comp = new _COM(p))
                    {
                        propID = GetItemID(p);
                    }

                    if (propID != 0)
                    {
                        foreach (IEmailFormArea f in regEmailAreas)
                        {
                            if (GetItemID(f.ItemUserProperties)==propID)
                            {
                                if (f.DoProcess)
                                {
                                    return f.StartProcessing();
                                }
                                else
                                {
                                    f.Save();
                                    f.ProhibitRtfAndWinmailDat();
                                }
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                
                try
                {
                    string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(
                        Assembly.GetExecutingAssembly().Location), "error.log");
                    if (System.IO.File.Exists(file))
                    {
                        System.IO.File.AppendAllText(file,
                            "---------------ERROR--------------------" + Environment.NewLine +
                            ex.ToString() + Environment.NewLine);
                    }
                }
                catch
                {
                }
            }

           return true;
        }

        public void OnInspectorActivate(Outlook.Inspector inspector, string folderName)
        {
            if (canConnect)
            {
                try
                {
                    itemEvents.ConnectTo(inspector.CurrentItem, true);
                }
                catch {}
            }
        }

        public void Initialize(ADXAddinModule module)
        {
            itemEvents = new OutlookItemEvents(module);

            itemsEvents = new ProcessSentItems(module);
            itemsEvents.ConnectTo(AddinExpress.MSO.ADXOlDefaultFolders.olFolderSentMail, true, false);
        }

        public void Dispose()
        {
            if (itemEvents != null)
            {
                itemEvents.Dispose();
                itemEvents = null;
            }

            if (itemsEvents != null)
            {
                itemsEvents.Dispose();
                itemsEvents = null;
            }
        }

        public void OnInspectorDeactivate()
        {
            if (itemEvents != null)
            {
                itemEvents.RemoveConnection();
            }
        }
    }
}
