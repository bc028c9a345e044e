using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Renbelix.Client;
using Renbelix.Client.Doc;
using Renbelix.Client.Forms;
using Renbelix.Client.Forms.Wizard.Controls;
using Renbelix.Client.Forms.Wizard.Panels;
using Renbelix.Client.Forms.Wizard.Wizards;
using Renbelix.Client.View;
using Renbelix.Controls;
using Renbelix.Core;
using Renbelix.Core.Server;
using Xunit;

namespace Renbelix.Tests
{
	/// <summary>
	/// The client's screens are built from their designer resources: a key missing there throws.
	/// </summary>
	[Collection("Engine")]
	public class ScreenTests
	{
		[Fact]
		public void EveryFormPanelAndControlIsBuiltFromItsDesignerResources()
		{
			// XDG_DATA_HOME points at a temp folder unique to this run, so the engine's data do
			// not mix with another run's.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), SecondProcess.App + "." + Guid.NewGuid().ToString("N")));
			// The client's engine, not started: its watcher would start the service
			Engine engine = new Engine(new Instance(SecondProcess.App, InstanceType.User), new Type[] { typeof(ServiceWatcher), typeof(ClientEntity) });
			try
			{
				RootNode root = new RootNode(engine.GetLocalEntity("ClientEntity"));
				// Neither object comes from an appliance. SlurpeeInfo's non-public constructor
				// parses an empty response element, and the sharing node below is created without
				// running any constructor.
				SlurpeeInfo info = (SlurpeeInfo)Activator.CreateInstance(typeof(SlurpeeInfo), BindingFlags.NonPublic | BindingFlags.Instance,
					null, new object[] { "<ispiri-response/>" }, null);
				// A share form needs a sharing node, which only a connected appliance gives
				SharingNode sharing = (SharingNode)FormatterServices.GetUninitializedObject(typeof(SharingNode));
				Func<Control>[] screens = {
					() => new MainWindow(), () => new Navigator(), () => new RenbelixStatus(), () => new ServicePanel(),
					() => new DiscoveryPanel(), () => new RenbelixPanel(), () => new AlertPanel(), () => new ProblemFilesPanel(),
					() => new BackupsPanel(), () => new FolderPanel(), () => new FilePanel(), () => new SharingPanel(),
					() => new RemoteAccessPanel(), () => new AddressBookPanel(), () => new ActivityPanel(), () => new AlertBalloon(),
					() => new ConfigureDlg(false, null), () => new DotNetVersionWarningDlg(), () => new EditShareForm(sharing),
					() => new FortyUpgradeDlg(), () => new MonNodeBrowserDlg(root), () => new NetworkSettingsDlg(info),
					() => new TraceWnd(), () => new WizardForm(), () => new BaseWizardPanel(), () => new EasySharingPanel(),
					() => new RestorePasswordPanel(), () => new LicenseKeyControl() };
				// Each factory is called here, so a screen that throws while it is being built
				// fails the test. Each built screen is disposed at once.
				foreach (Func<Control> screen in screens)
					screen().Dispose();
			}
			finally
			{
				// The engine is destroyed even on failure, so the next test in the "Engine"
				// collection can create its own.
				Engine.DestroyEngine();
			}
		}
	}
}
