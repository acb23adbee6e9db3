using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Controls;

using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.Interop.Object;
using Lornevia.CommonAndInterfaces.Interop.StatusMessageManagement;
using Lornevia.CommonAndInterfaces.Interop.StructuredParameterStorage;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Interop.ComponentManagement;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.IO;

namespace Lornevia.FormsAndControls.HelpMgr.HelpMgr
{
	/// <summary>
	/// Shows help files using one out of several methods.
	/// </summary>
	[ProgId("Lornevia.HelpMgr.HelpManager")]
	[Guid("458118AE-E2D4-478c-97D0-68A0335BDB8D")]
	[ComVisible(true)]
	public class HelpManager : IObjectRunControl, IHelpMgr, ILanguageUser
	{
    private string helpFile;
		private string helpPrefix;
    private string helpPath;
    private string rootPath;
		/// <summary>
		/// Used as the language folder until a language manager sets LocalID.
		/// </summary>
		private string helpLocalID = "en";  //default value for English.
    protected bool showDummyDialog = false;

    /// <summary>
    /// Serves only as an owner for help windows when the caller passes no parent.
    /// </summary>
    private System.Windows.Forms.Control parentControl = new System.Windows.Forms.Control();
		public HelpManager()
		{
		}

	#region IObjectRunControl Implementation

		public void Start()
		{
		}

		public void LoadConfiguration(object pUnkConfigManager)
		{
			if (pUnkConfigManager == null)
				throw new System.ArgumentNullException();

			// The configuration object must expose IStructuredParameterStorage. Any other object
			// is rejected rather than leaving the help settings unset.
			IStructuredParameterStorage pIStructuredParameterStorage = pUnkConfigManager as IStructuredParameterStorage;
			if (pIStructuredParameterStorage != null)
			{
				this.helpFile = pIStructuredParameterStorage.GetStrValue("HelpFile");
				this.helpPath = pIStructuredParameterStorage.GetStrValue("HelpPath");
				this.helpPrefix = pIStructuredParameterStorage.GetStrValue("HelpPrefix");
			}
			else
				throw new System.ArgumentException("pUnkConfigManager should support IStructuredParameterStorage interface");
		}

		public void AcquireServices(object pUnkRunContext)
		{
			try
			{
        if (showDummyDialog)
        {
          using (DummyForm dummyForm = new DummyForm())
            dummyForm.ShowDialog();
        }

				IComponentIntegrator componentIntegrator = pUnkRunContext as IComponentIntegrator;
				ServiceLocator locator = new ServiceLocator(pUnkRunContext);

				if (componentIntegrator != null)
				{
					//Try and open messagelog
					object punkMessageSink = null;
					// The IID comes from the interface's COM GUID, which QueryGlobalService uses
					// to look up the message sink.
					Guid iid = typeof(IStatusMessageSink3).GUID;
					componentIntegrator.QueryGlobalService(ref iid, ref punkMessageSink);
					// MsgLog is initialized only when the sink service exists.
					if (punkMessageSink != null)
						MsgLog.Initialize(punkMessageSink);

          //Find installation path
          IInstallationInfo installationInfo = componentIntegrator as IInstallationInfo;
          this.rootPath = installationInfo.InstallationRootCatalog;

					//Get Localisation information
					ILanguageManager languageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
					if (languageManager != null)
					{
						// Registers this object so OnLanguageChanged receives later culture
						// changes.
						languageManager.Advice(this);

						this.LocalID = languageManager.CultureName;
					}
				}
				else
					throw new System.ArgumentException("pUkRunContext should contain IComponentIntegrator interface");
			}
			catch(System.Runtime.InteropServices.COMException exc)
			{
				// Only COM failures are caught and logged here. The ArgumentException for a
				// missing IComponentIntegrator propagates to the caller.
				MsgLog.LogExMessage("COMException in HelpManager.AcquireServices", exc, MessageType.MSG_ERROR, true);
			}
		}

		public void ReleaseServices()
		{
		}

		public void Stop()
		{
		}

	#endregion
 
    #region IHelpMgr Implementation
		public void ShowHelp(object punkParent, string helpTopic)
    {
      Cursor oldCursor = Cursor.Current;
      // The previous cursor is restored after the help call returns or the warning is logged.
      Cursor.Current = Cursors.WaitCursor;

      string helpEntry = BuildHelpTopic(helpTopic);

      //MasterHelpFilePath = installation path + helpPath + localID + helpFile
      string EnglishHelpFile = String.Format("{0}\\{1}\\{2}\\{3}", this.rootPath, this.helpPath, "en", this.helpFile);
      // The file for the current language is tried first, then the English one. The path is
      // root\helpPath\localID\helpFile, so LoadConfiguration and AcquireServices must have run
      // first.
      string LocalHelpFile = String.Format("{0}\\{1}\\{2}\\{3}", this.rootPath, this.helpPath, this.helpLocalID, this.helpFile);
      string HelpFileName = FindHelpFile(LocalHelpFile, EnglishHelpFile);

      if (!String.IsNullOrEmpty(HelpFileName))
      {
        // With no parent given, the private unparented WinForms control is used so the WinForms
        // overload below still runs.
        if (punkParent == null)
        {
          ShowHelp(this.parentControl, HelpFileName, helpEntry);
        }
        else
        {
          ShowHelp(punkParent, HelpFileName, helpEntry);
        }
      }
      else
      {
        MsgLog.LogWarningMessage("Help file: " + LocalHelpFile + " or " + EnglishHelpFile + " did not exist");
      }
      Cursor.Current = oldCursor;
	  }
    #endregion

    #region helper methods
    /// <summary>
    /// Returns null when neither file exists. Callers treat null as "no help available".
    /// </summary>
    private string FindHelpFile(string helpPath, string enHelpPath)
    {
      if (File.Exists(helpPath))
        return helpPath;
      if (File.Exists(enHelpPath))
        return enHelpPath;

      return null;
    }

    /// <summary>
    /// This is a workaround to make it possible to do translation. First we replace the ID number with the correct help prefix.
    /// Then we replace remove the entire string that was the original id number and replace it with the rest of the string.
    /// Without changing the helprefix this will be the exact same id that it was 
    /// 
    /// But with changing the prefix we will get a new id formated according to how the translators want it.
    /// 
    /// Will only work with ids on formatt "216540_WINDOWS_DIALOG_40_MAIN_MENU_USERS"
    /// This is done because then the last part of the string contains the actual subject of the menu and the fist part 
    /// contains the id of the component that we should replace with correct prefix
    /// </summary>
    /// <param name="helpTopic"></param>
    /// <returns></returns>
    private string BuildHelpTopic(string helpTopic)
    {
      // Null or empty topics return null, so the file opens without a topic.
      if (helpTopic != null && helpTopic.Length > 0)
      {
        string[] tmpHelpId = helpTopic.Split('_');
        // Only the first underscore-separated segment is replaced by the configured prefix. For
        // example, "216540_WINDOWS_DIALOG_40_MAIN_MENU_USERS" with prefix "ABC" becomes
        // "ABC_WINDOWS_DIALOG_40_MAIN_MENU_USERS". A topic without any underscore becomes just the
        // prefix. A null prefix is joined as empty, giving "_WINDOWS_DIALOG_...".
        tmpHelpId[0] = this.helpPrefix;
        return string.Join("_", tmpHelpId);
      }
      return null;
    }
    #endregion

    #region protected methods
    /// <summary>
    /// Raise specific overload to show help based on parent windows type
    /// </summary>
    /// <param name="parent">parent window</param>
    /// <param name="helpFileName">helpfilename</param>
    /// <param name="helpTopic">helptopic</param>
    protected virtual void ShowHelp(object parent, string helpFileName, string helpTopic)
    {
      System.Windows.Forms.Control winFormParentControl = parent as System.Windows.Forms.Control;
      // A parent that is neither a WinForms nor a WPF control matches no branch, and nothing is
      // shown.
      System.Windows.Controls.Control wpfParentControl = parent as System.Windows.Controls.Control;

      if (winFormParentControl != null)
      {
        // Null and empty topics both open the file at its default page.
        if (helpTopic == null)
        {
          Help.ShowHelp(winFormParentControl, helpFileName);
        }
        else if (helpTopic.Length == 0)
        {
          Help.ShowHelp(winFormParentControl, helpFileName);
        }
        else
        {
          Help.ShowHelp(winFormParentControl, helpFileName, helpTopic);
        }
      }
      else if (wpfParentControl != null)
      {
        // A WPF control cannot serve as a WinForms owner, so the help window is opened with no
        // parent.
        if (helpTopic == null)
        {
          Help.ShowHelp(null, helpFileName);
        }
        else if (helpTopic.Length == 0)
        {
          Help.ShowHelp(null, helpFileName);
        }
        else
        {
          Help.ShowHelp(null, helpFileName, helpTopic);
        }
      }
    }
    #endregion

    #region ILanguageUser implementation
    public string LocalID
    {
      set { this.helpLocalID = value; }
      get { return this.helpLocalID; }
    }

    public void OnLanguageChanged(object sender, EventArgs e)
    {
      ILanguageManager localizationManager = sender as ILanguageManager;
			// Senders that are not an ILanguageManager are ignored and the current language is
			// kept.
			if (localizationManager != null)
				this.LocalID = localizationManager.CultureName;
			
    }
    #endregion

	}
}
