using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

using OL = AddinExpress.MSO;

using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using AddinExpress.MSO;

namespace ValdaBex {
  /// <summary>
  /// ADD-IN Express .NET Add-in class for Microsoft Outlook
  /// </summary>
  [ GuidAttribute("6F895A0E-C95F-4BFC-B8A6-042A8468B678"),
    ProgId("GARVETIX.AddinModule") ]
  public class AddinModule : AddinExpress.MSO.ADXAddinModule, IHarnessProcessorContainer	{

	  public IHarnessProcessor HarnessProcessor
	  {
		  get { return _processor; }
	  }

	  HarnessProcessor _processor = new HarnessProcessor();

	private AddinExpress.OL.ADXOlFormsManager adxOlFormsManager1;
	private AddinExpress.OL.ADXOlFormsCollectionItem adxOlFormsCollectionItem1;
	private AddinExpress.MSO.ADXOutlookAppEvents adxOutlookEvents;
	private IContainer components;

	  public AddinModule() { 		
      InitializeComponent();
	  }

	  private void InitializeComponent()
	  {
		  this.components = new System.ComponentModel.Container();
		  this.adxOlFormsManager1 = new AddinExpress.OL.ADXOlFormsManager(this.components);
		  this.adxOlFormsCollectionItem1 = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
		  this.adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
		  // 
		  // adxOlFormsManager1
		  // 
		  this.adxOlFormsManager1.Items.Add(this.adxOlFormsCollectionItem1);
		  this.adxOlFormsManager1.SetOwner(this);
		  // 
		  // adxOlFormsCollectionItem1
		  // 
		  this.adxOlFormsCollectionItem1.Cached = AddinExpress.OL.ADXOlCachingStrategy.None;
		  this.adxOlFormsCollectionItem1.FormClassName = "ValdaBex.ADXOlForm1";
		  this.adxOlFormsCollectionItem1.InspectorItemTypes = AddinExpress.OL.ADXOlInspectorItemTypes.olMail;
		  this.adxOlFormsCollectionItem1.InspectorLayout = AddinExpress.OL.ADXOlInspectorLayout.LeftSubpane;
		  this.adxOlFormsCollectionItem1.Splitter = AddinExpress.OL.ADXOlSplitterBehavior.None;
		  // 
		  // adxOutlookEvents
		  // 
		  this.adxOutlookEvents.InspectorActivate += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.adxOutlookEvents_InspectorActivate);
		  this.adxOutlookEvents.InspectorDeactivate += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.adxOutlookEvents_InspectorDeactivate);
		  this.adxOutlookEvents.ItemSend += new AddinExpress.MSO.ADXOlItemSend_EventHandler(this.adxOutlookEvents_ItemSend);
		  // 
		  // AddinModule
		  // 
		  this.AddinName = "GARVETIX Outlook Plugin";
		  this.Description = "Provides MS Outlook interface for ValdaBex.com services";
		  this.PageTitle = "BrileDor!";
		  this.PageType = "ValdaBex.OptionsPage1";
		  this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
		  this.AddinBeginShutdown += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinBeginShutdown);
		  this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);

	  }
	  public override System.ComponentModel.IContainer GetContainer()
	  {
		  if(this.components == null)        
			  this.components = new System.ComponentModel.Container();
		  return this.components;
	  }
	
	#region Add-in Express automatic code
	
    // Required by Add-in Express - do not modify
    // the methods within this region

	[ComRegisterFunction()]
	public static void AddinRegister(Type t){			
	  AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
	}

	[ComUnregisterFunction()]
	public static void AddinUnregister(Type t){
	  AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
	}
	
	public override void UninstallControls() {
	  base.UninstallControls();      
	}
	
	#endregion

	  public Outlook._Application OutlookApp
	  {
		  get
		  {
			  return HostApplication as Outlook._Application;
		  }
	  }

	  private void AddinModule_AddinStartupComplete(object sender, EventArgs e)
	  {
		  _processor.Initialize(this);
	  }

	  private void AddinModule_AddinBeginShutdown(object sender, EventArgs e)
	  {
		  _processor.Dispose();
	  }

	  private void adxOutlookEvents_InspectorDeactivate(object sender, object inspector, string folderName)
	  {
		  _processor.OnInspectorDeactivate();
	  }

	  private void adxOutlookEvents_InspectorActivate(object sender, object inspector, string folderName)
	  {
		  Outlook.Inspector target = inspector as Outlook.Inspector;
		  if (target != null)
			  _processor.OnInspectorActivate(target, folderName);
	  }

	  private void adxOutlookEvents_ItemSend(object sender, ADXOlItemSendEventArgs e)
	  {
		  _processor.OnInspectorDeactivate();
	  }
    
  };
  
}
