using System;
using System.Collections.Generic;
using System.Globalization;

using Lornevia.CommonAndInterfaces.Interop.ComponentManagement;
using Lornevia.CommonAndInterfaces.Interop.StatusMessageManagement;
using Lornevia.CommonAndInterfaces.Interop.StructuredParameterStorage;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.FormsAndControls.HelpMgr.HelpMgr;

namespace Lornevia.FormsAndControls.HelpMgr.HelpHost
{
	/// <summary>
	/// The host's configuration, by name.
	/// </summary>
	public class Settings : Dictionary<string, string>, IStructuredParameterStorage
	{
		public string GetStrValue(string name)
		{
			string value;
			this.TryGetValue(name, out value);
			return value;
		}
	}

	/// <summary>
	/// The host's run context: its installation root, and its services by interface GUID.
	/// </summary>
	public class RunContext : Dictionary<Guid, object>, IComponentIntegrator, IInstallationInfo
	{
		public RunContext(string installationRootCatalog)
		{
			this.InstallationRootCatalog = installationRootCatalog;
		}

		public string InstallationRootCatalog { get; private set; }

		public virtual void QueryGlobalService(ref Guid iid, ref object punk)
		{
			this.TryGetValue(iid, out punk);
		}
	}

	/// <summary>
	/// The host's message log: prints each message on the console.
	/// </summary>
	public class ConsoleSink : IStatusMessageSink3
	{
		public void PostMessage(MessageType type, string message)
		{
			Console.WriteLine(type + ": " + message);
		}
	}

	/// <summary>
	/// The host's language: starts at the user's, and tells its users of each change.
	/// </summary>
	public class LanguageManager : ILanguageManager
	{
		private List<ILanguageUser> users = new List<ILanguageUser>();

		public string CultureName { get; private set; } = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

		public void Advice(ILanguageUser user)
		{
			this.users.Add(user);
		}

		public void ChangeCulture(string cultureName)
		{
			this.CultureName = cultureName;
			foreach (ILanguageUser user in this.users)
				user.OnLanguageChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// HelpHost installRoot HelpPath HelpFile HelpPrefix (topic | -lang:CULTURE)...: runs the help manager as a host does.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			LanguageManager languageManager = new LanguageManager();
			RunContext runContext = new RunContext(args[0]);
			runContext[typeof(IStatusMessageSink3).GUID] = new ConsoleSink();
			runContext[typeof(ILanguageManager).GUID] = languageManager;

			HelpManager helpManager = new HelpManager();
			helpManager.LoadConfiguration(new Settings { { "HelpPath", args[1] }, { "HelpFile", args[2] }, { "HelpPrefix", args[3] } });
			helpManager.AcquireServices(runContext);
			helpManager.Start();
			for (int i = 4; i < args.Length; i++)
			{
				if (args[i].StartsWith("-lang:"))
					languageManager.ChangeCulture(args[i].Substring("-lang:".Length));
				else
					helpManager.ShowHelp(null, args[i]);
			}
			helpManager.Stop();
			helpManager.ReleaseServices();
		}
	}
}
