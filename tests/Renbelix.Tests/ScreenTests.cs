/*
 * Builds every client screen from its designer resources, then drives the remote access panel over
 * a node tree made by hand. Both tests point XDG_DATA_HOME at a new temp folder and create an
 * Engine that is never started, work inside try, and call Engine.DestroyEngine in finally. The
 * second test needs no connected appliance: Bare runs ENode's (parent, name) constructor on an
 * uninitialized object, and Field reaches private instance fields, so the test can set the panel's
 * node, root and list directly.
 */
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
			// The folder name ends in a new GUID, so each run of this test reads and writes its
			// own config; the App + "." prefix matches the pattern SecondProcess deletes when the
			// domain unloads.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), SecondProcess.App + "." + Guid.NewGuid().ToString("N")));
			// The client's engine, not started: its watcher would start the service
			Engine engine = new Engine(new Instance(SecondProcess.App, InstanceType.User), new Type[] { typeof(ServiceWatcher), typeof(ClientEntity) });
			try
			{
				// MonNodeBrowserDlg needs a root node, built here over the engine's local
				// ClientEntity.
				RootNode root = new RootNode(engine.GetLocalEntity("ClientEntity"));
				// SlurpeeInfo's constructor is not public, so Activator is asked for non-public
				// instance constructors and given one XML string argument.
				SlurpeeInfo info = (SlurpeeInfo)Activator.CreateInstance(typeof(SlurpeeInfo), BindingFlags.NonPublic | BindingFlags.Instance,
					null, new object[] { "<ispiri-response/>" }, null);
				// A share form needs a sharing node, which only a connected appliance gives
				SharingNode sharing = (SharingNode)FormatterServices.GetUninitializedObject(typeof(SharingNode));
				// Each screen is a factory, so an exception points at the screen being built, and
				// each screen is disposed as soon as it is made.
				Func<Control>[] screens = {
					() => new MainWindow(), () => new Navigator(), () => new RenbelixStatus(), () => new ServicePanel(),
					() => new DiscoveryPanel(), () => new RenbelixPanel(), () => new AlertPanel(), () => new ProblemFilesPanel(),
					() => new BackupsPanel(), () => new FolderPanel(), () => new FilePanel(), () => new SharingPanel(),
					() => new RemoteAccessPanel(), () => new AddressBookPanel(), () => new ActivityPanel(), () => new AlertBalloon(),
					() => new ConfigureDlg(false, null), () => new DotNetVersionWarningDlg(), () => new EditShareForm(sharing),
					() => new FortyUpgradeDlg(), () => new MonNodeBrowserDlg(root), () => new NetworkSettingsDlg(info),
					() => new TraceWnd(), () => new WizardForm(), () => new BaseWizardPanel(), () => new EasySharingPanel(),
					() => new RestorePasswordPanel(), () => new LicenseKeyControl() };
				foreach (Func<Control> screen in screens)
					screen().Dispose();
			}
			finally
			{
				// This runs in finally, so a failed screen still tears the engine down before the
				// next test in the Engine collection.
				Engine.DestroyEngine();
			}
		}

		/// <summary>
		/// The remote access panel, behind the license: its node and shares made here as a connected
		/// appliance's would be.
		/// </summary>
		[Fact]
		public void RemoteAccessOffersToCloseASelectionWithAnyOpenShareAndEachDefaultEntrySetsItsValue()
		{
			// A fresh data folder, as in the test above.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), SecondProcess.App + "." + Guid.NewGuid().ToString("N")));
			// The engine has no entities and is not started or kept in a local; only DestroyEngine
			// in finally refers to it again.
			new Engine(new Instance(SecondProcess.App, InstanceType.User), new Type[0]);
			try
			{
				RemoteAccessNode remote = Bare<RemoteAccessNode>(Bare<RootNode>(null, ""), "remote");
				remote["AccessEnabled"] = true;
				// Two shares, "shareFalse" without remote access and "shareTrue" with it, so the
				// selection mixes a closed share and an open one.
				foreach (bool open in new bool[] { false, true })
				{
					ShareNode share = Bare<ShareNode>(remote, "share" + open);
					share.HasRemoteAccess = open;
					// Each share gets a FolderNode named after it and marked not deleted, stored
					// in ShareNode's private folderNode field.
					FolderNode folder = Bare<FolderNode>(share, share.Name);
					folder["IsDeleted"] = false;
					Field(typeof(ShareNode), "folderNode").SetValue(share, folder);
					remote.AddChild(share);
				}
				using (RemoteAccessPanel panel = new RemoteAccessPanel())
				{
					// The GridPanel fields are set by reflection, so the panel shows the
					// hand-built tree without navigating to it.
					Field(typeof(GridPanel), "node").SetValue(panel, remote);
					Field(typeof(GridPanel), "rootNode").SetValue(panel, remote.Parent);
					ChildList list = (ChildList)Field(typeof(GridPanel), "list").GetValue(panel);
					IntPtr shown = list.Handle;	// Mono's list has no selection before its window
					// With no sorter, the list keeps items in the order they are added.
					list.ListViewItemSorter = null;
					foreach (ENode share in remote.Children)
						list.Items.Add(new ListViewItem(share.Name) { Tag = share, Selected = true });

					// One open share in the selection is enough for the disable command to be
					// offered as Normal.
					Assert.Equal(GridPanel.TaskState.Normal, panel.QueryContext("accessDisableSelected"));
					// The command runs twice; AccessByDefault must still be true after the second
					// run, so the command sets the value rather than flipping it.
					panel.ExecuteCommand("accessAutoEnable");
					panel.ExecuteCommand("accessAutoEnable");
					Assert.True(remote.AccessByDefault);
				}
			}
			finally
			{
				Engine.DestroyEngine();
			}
		}

		/// <summary>
		/// GetUninitializedObject skips T's own constructors and field initializers; only ENode's
		/// (ENode, string) constructor then runs on the object, so fields that T adds stay at their
		/// defaults.
		/// </summary>
		static T Bare<T>(ENode parent, string name) where T : ENode
		{
			T node = (T)FormatterServices.GetUninitializedObject(typeof(T));
			typeof(ENode).GetConstructor(new Type[] { typeof(ENode), typeof(string) }).Invoke(node, new object[] { parent, name });
			return node;
		}

		/// <summary>
		/// Private fields of a base type are not returned this way, so callers name the declaring
		/// type (GridPanel, ShareNode); a wrong name gives null, and SetValue then throws.
		/// </summary>
		static FieldInfo Field(Type type, string name)
		{
			return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
		}
	}
}
