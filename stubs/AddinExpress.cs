// Stand-in for Add-in Express (AddinExpress.MSO, AddinExpress.OL), which loads the add-in into Outlook: not to be had here.
// Only the members that the add-in calls. The host hands the module its application with Connect (its components are
// wired to the application's events, then AddinStartupComplete is raised) and ends it with Disconnect.
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using AddinExpress.MSO;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public enum ADXOfficeHostApp { ohaOutlook }
    public enum ADXOlDefaultFolders { olFolderSentMail = 5 }
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);
    public delegate void ADXOlItemSend_EventHandler(object sender, ADXOlItemSendEventArgs e);
    public delegate void ADXDirty_EventHandler(object sender, ADXDirtyEventArgs e);
    public class ADXOlItemSendEventArgs : CancelEventArgs { public object Item; }
    public class ADXDirtyEventArgs : EventArgs { public bool Dirty; }

    // a part of the module that the host's events reach
    public abstract class ADXComponent : Component
    {
        protected ADXComponent(IContainer container) { container.Add(this); }
        internal abstract void Connect(Outlook.Application application);
    }

    public class ADXAddinModule : Component
    {
        const string AddinsKey = @"Software\Microsoft\Office\Outlook\Addins\";
        public string AddinName, Description, PageTitle, PageType;
        public ADXOfficeHostApp SupportedApps;
        public object HostApplication { get; private set; }
        public event ADXEvents_EventHandler AddinStartupComplete, AddinBeginShutdown;

        public virtual IContainer GetContainer() => null;
        public virtual void UninstallControls() { }

        public void Connect(Outlook.Application application)
        {
            HostApplication = application;
            foreach (ADXComponent component in GetContainer().Components.OfType<ADXComponent>())
                component.Connect(application);
            application.OptionsPagesAdd += pages => pages.Add(Activator.CreateInstance(GetType().Assembly.GetType(PageType)), PageTitle);
            AddinStartupComplete?.Invoke(this, EventArgs.Empty);
        }

        public void Disconnect()
        {
            AddinBeginShutdown?.Invoke(this, EventArgs.Empty);
            HostApplication = null;
        }

        // the key by which Outlook finds and loads the add-in
        public static void ADXRegister(Type t)
        {
            var module = (ADXAddinModule)Activator.CreateInstance(t);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddinsKey + Marshal.GenerateProgIdForType(t)))
            {
                key.SetValue("FriendlyName", module.AddinName);
                key.SetValue("Description", module.Description);
                key.SetValue("LoadBehavior", 3);
            }
        }

        public static void ADXUnregister(Type t) => Registry.CurrentUser.DeleteSubKeyTree(AddinsKey + Marshal.GenerateProgIdForType(t), false);
    }

    public class ADXOutlookAppEvents : ADXComponent
    {
        public ADXOutlookAppEvents(IContainer container) : base(container) { }
        public event ADXOlInspector_EventHandler InspectorActivate, InspectorDeactivate;
        public event ADXOlItemSend_EventHandler ItemSend;

        internal override void Connect(Outlook.Application application)
        {
            application.InspectorActivate += inspector => InspectorActivate?.Invoke(this, inspector, "");
            application.InspectorDeactivate += inspector => InspectorDeactivate?.Invoke(this, inspector, "");
            application.ItemSend += (object item, ref bool cancel) =>
            {
                var e = new ADXOlItemSendEventArgs { Item = item, Cancel = cancel };
                ItemSend?.Invoke(this, e);
                cancel = e.Cancel;
            };
        }
    }

    // the events of the items of one default folder
    public abstract class ADXOutlookItemsEvents : IDisposable
    {
        readonly ADXAddinModule module;
        Outlook.Items items;

        protected ADXOutlookItemsEvents(ADXAddinModule module) { this.module = module; }

        public void ConnectTo(ADXOlDefaultFolders folder, bool eventClassReleasesComObject, bool connectToSubFolders)
        {
            items = ((Outlook._Application)module.HostApplication).Session.GetDefaultFolder((Outlook.OlDefaultFolders)folder).Items;
            items.ItemAdd += ProcessItemAdd;
        }

        public abstract void ProcessItemAdd(object item);
        public abstract void ProcessItemChange(object item);
        public abstract void ProcessItemRemove();

        public void Dispose()
        {
            if (items != null)
                items.ItemAdd -= ProcessItemAdd;
            items = null;
        }
    }

    // the events of one item
    public abstract class ADXOutlookItemEvents : IDisposable
    {
        protected ADXOutlookItemEvents(ADXAddinModule module) { Module = module; }

        public ADXAddinModule Module { get; }
        public object ItemObj { get; private set; }

        public void ConnectTo(object item, bool eventClassReleasesComObject)
        {
            RemoveConnection();
            ((Outlook.ItemEvents_10_Event)item).Send += OnSend;
            ItemObj = item;
        }

        void OnSend(ref bool cancel)
        {
            var e = new CancelEventArgs(cancel);
            ProcessSend(e);
            cancel = e.Cancel;
        }

        public abstract void ProcessSend(CancelEventArgs e);

        public void RemoveConnection()
        {
            if (ItemObj is Outlook.ItemEvents_10_Event item)
                item.Send -= OnSend;
            ItemObj = null;
        }

        public void Dispose() => RemoveConnection();
    }

    // a page of Outlook's Options dialog
    public class ADXOlPropertyPage : UserControl, Outlook.PropertyPage
    {
        protected Outlook.PropertyPageSite clientSite;
        public event EventHandler Apply;
        public event ADXDirty_EventHandler Dirty;

        protected void GetClientSite() { clientSite = Parent as Outlook.PropertyPageSite; }

        protected void OnStatusChange()
        {
            GetClientSite();
            clientSite?.OnStatusChange();
        }

        bool Outlook.PropertyPage.Dirty
        {
            get
            {
                var e = new ADXDirtyEventArgs();
                Dirty?.Invoke(this, e);
                return e.Dirty;
            }
        }

        void Outlook.PropertyPage.Apply() => Apply?.Invoke(this, EventArgs.Empty);
    }
}

namespace AddinExpress.OL
{
    public enum ADXOlCachingStrategy { None }
    public enum ADXOlInspectorItemTypes { olMail }
    public enum ADXOlInspectorLayout { LeftSubpane }
    public enum ADXOlSplitterBehavior { None }

    public class ADXOlFormsCollectionItem : Component
    {
        public ADXOlFormsCollectionItem(IContainer container) { container.Add(this); }
        public ADXOlCachingStrategy Cached;
        public string FormClassName;
        public ADXOlInspectorItemTypes InspectorItemTypes;
        public ADXOlInspectorLayout InspectorLayout;
        public ADXOlSplitterBehavior Splitter;
    }

    // a form shown in an inspector; its window stands for the inspector's pane
    public class ADXOlForm : Form
    {
        public object InspectorObj { get; internal set; }
        public ADXAddinModule AddinModule { get; internal set; }
    }

    // shows a form of each item's class in every mail inspector, and closes it with the inspector
    public class ADXOlFormsManager : ADXComponent
    {
        ADXAddinModule owner;

        public ADXOlFormsManager(IContainer container) : base(container) { }

        public List<ADXOlFormsCollectionItem> Items { get; } = new List<ADXOlFormsCollectionItem>();

        public void SetOwner(ADXAddinModule module) { owner = module; }

        internal override void Connect(Outlook.Application application)
        {
            application.NewInspector += inspector =>
            {
                foreach (ADXOlFormsCollectionItem item in Items.Where(i => inspector.CurrentItem is Outlook.MailItem))
                {
                    var form = (ADXOlForm)Activator.CreateInstance(owner.GetType().Assembly.GetType(item.FormClassName));
                    form.InspectorObj = inspector;
                    form.AddinModule = owner;
                    form.Show();
                }
            };
            application.InspectorClose += inspector =>
            {
                foreach (ADXOlForm form in Application.OpenForms.OfType<ADXOlForm>().Where(f => f.InspectorObj == inspector).ToList())
                    form.Close();
            };
        }
    }
}
