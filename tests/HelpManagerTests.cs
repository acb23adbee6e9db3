/*
 * Tests of HelpManager, driven through the example host's Settings, RunContext, ConsoleSink and
 * LanguageManager. Each test gets its own temporary install root with per-culture help folders,
 * and Console output is captured so that messages posted through ConsoleSink can be checked.
 * RecordingHelpManager suppresses the dummy dialog and records the file and topic that ShowHelp
 * resolves, in place of the base behaviour.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.StatusMessageManagement;
using Lornevia.FormsAndControls.HelpMgr.HelpHost;
using Lornevia.FormsAndControls.HelpMgr.HelpMgr;
using Xunit;

namespace Lornevia.FormsAndControls.HelpMgr.Tests
{
	/// <summary>
	/// The help manager's jobs, run as the example host runs them; MsgLog is static, so they stay in one class.
	/// </summary>
	public class HelpManagerTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so every test gets its own random root under
		/// the temp folder, its own language manager and its own output buffer.
		/// </summary>
		private string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private LanguageManager languageManager = new LanguageManager();
		private StringWriter output = new StringWriter();
		/// <summary>
		/// Kept so that Dispose can put the real console back after the capture.
		/// </summary>
		private TextWriter console = Console.Out;

		public HelpManagerTests()
		{
			Directory.CreateDirectory(this.root);
			// ConsoleSink writes with Console.WriteLine, so its "TYPE: message" lines land in this
			// buffer.
			Console.SetOut(this.output);
		}

		public void Dispose()
		{
			Console.SetOut(this.console);
			Directory.Delete(this.root, true);
		}

		[Fact]
		public void LoadConfigurationRejectsNullAndOtherObjects()
		{
			Assert.Throws<ArgumentNullException>(() => new HelpManager().LoadConfiguration(null));
			Assert.Throws<ArgumentException>(() => new HelpManager().LoadConfiguration(new object()));
		}

		[Fact]
		public void ShowHelpOpensTheEnglishFileAtThePrefixedTopic()
		{
			this.AddHelpFile("en");
			RecordingHelpManager helpManager = this.Acquire(new RunContext(this.root));
			helpManager.ShowHelp(null, "216540_WINDOWS_X");
			// The expected path is the root, then HelpPath, then the culture folder, then
			// HelpFile.
			Assert.Equal(this.root + @"\Help\en\app.chm", helpManager.HelpFileName);
			// The expected topic replaces the part before the first underscore with HelpPrefix:
			// "216540_WINDOWS_X" becomes "ABC_WINDOWS_X", and a topic with no underscore becomes
			// the prefix alone.
			Assert.Equal("ABC_WINDOWS_X", helpManager.HelpTopic);
			helpManager.ShowHelp(null, "216540");
			Assert.Equal("ABC", helpManager.HelpTopic);
			helpManager.ShowHelp(null, "");
			Assert.Null(helpManager.HelpTopic);
		}

		[Fact]
		public void ShowHelpWithoutAHelpFileWarns()
		{
			RecordingHelpManager helpManager = this.Acquire(new RunContext(this.root));
			helpManager.ShowHelp(null, "216540_WINDOWS_X");
			Assert.Null(helpManager.HelpFileName);
			Assert.Contains("MSG_WARNING: Help file", this.output.ToString());
		}

		[Fact]
		public void AcquireServicesRejectsOtherContextsAndLogsComFailures()
		{
			Assert.Throws<ArgumentException>(() => new RecordingHelpManager().AcquireServices(new object()));
			this.Acquire(new FailingRunContext(this.root));
			// FailingRunContext throws only for the language manager's GUID, so the status sink is
			// still found and the exception is expected as a logged error rather than thrown.
			Assert.Contains("MSG_ERROR: COMException in HelpManager.AcquireServices", this.output.ToString());
		}

		[Fact]
		public void AcquireServicesTakesTheManagersCulture()
		{
			this.AddHelpFile("en");
			this.AddHelpFile("sv");
			// The culture is changed before AcquireServices, so the expected "sv" file shows that
			// the culture is read when services are acquired.
			this.languageManager.ChangeCulture("sv");
			RecordingHelpManager helpManager = this.Acquire(new RunContext(this.root));
			helpManager.ShowHelp(null, "1_X");
			Assert.Equal(this.root + @"\Help\sv\app.chm", helpManager.HelpFileName);
			// This runs on a background thread so that a call stuck on a modal dialog cannot keep
			// the test process alive. Join's ten-second limit turns such a hang into a failed
			// assertion.
			Thread acquiring = new Thread(() => new HelpManager().AcquireServices(new RunContext(this.root)));
			acquiring.IsBackground = true;
			acquiring.Start();
			Assert.True(acquiring.Join(10000), "AcquireServices waits on a dialog");
		}

		[Fact]
		public void LanguageChangesFromTheManagerChooseTheFolder()
		{
			this.AddHelpFile("en");
			this.AddHelpFile("sv");
			RecordingHelpManager helpManager = this.Acquire(new RunContext(this.root));
			this.languageManager.ChangeCulture("sv");
			helpManager.OnLanguageChanged(new object(), EventArgs.Empty);
			helpManager.ShowHelp(null, "1_X");
			Assert.Equal(this.root + @"\Help\sv\app.chm", helpManager.HelpFileName);
			// No "de" folder exists, so the test expects the "en" file to be used.
			this.languageManager.ChangeCulture("de");
			helpManager.ShowHelp(null, "1_X");
			Assert.Equal(this.root + @"\Help\en\app.chm", helpManager.HelpFileName);
		}

		private void AddHelpFile(string localID)
		{
			Directory.CreateDirectory(Path.Combine(this.root, "Help", localID));
			File.WriteAllText(Path.Combine(this.root, "Help", localID, "app.chm"), "");
		}

		/// <summary>
		/// Sets things up as Program.Main does, with fixed settings, but never calls Start.
		/// </summary>
		private RecordingHelpManager Acquire(RunContext runContext)
		{
			runContext[typeof(IStatusMessageSink3).GUID] = new ConsoleSink();
			runContext[typeof(ILanguageManager).GUID] = this.languageManager;
			RecordingHelpManager helpManager = new RecordingHelpManager();
			helpManager.LoadConfiguration(new Settings { { "HelpPath", "Help" }, { "HelpFile", "app.chm" }, { "HelpPrefix", "ABC" } });
			helpManager.AcquireServices(runContext);
			return helpManager;
		}

		private class RecordingHelpManager : HelpManager
		{
			public string HelpFileName;
			public string HelpTopic;

			public RecordingHelpManager()
			{
				// With this set to false, AcquireServices does not show the modal DummyForm.
				this.showDummyDialog = false;
			}

			protected override void ShowHelp(object parent, string helpFileName, string helpTopic)
			{
				this.HelpFileName = helpFileName;
				this.HelpTopic = helpTopic;
			}
		}

		private class FailingRunContext : RunContext
		{
			public FailingRunContext(string installationRootCatalog) : base(installationRootCatalog)
			{
			}

			public override void QueryGlobalService(ref Guid iid, ref object punk)
			{
				if (iid == typeof(ILanguageManager).GUID)
					throw new COMException("no language manager");
				base.QueryGlobalService(ref iid, ref punk);
			}
		}
	}
}
