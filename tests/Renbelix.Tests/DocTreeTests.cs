/*
 * Tests the client's node tree and the views over it. In-process tests build small ENode trees by
 * hand, attach a list or panel, change nodes, and compare the rows shown or the events heard in
 * order. ServiceTreeTests starts the service as a process of its own for each test and waits for
 * its "started" line. It runs each client job as a "tree" process and compares that process's
 * output lines. Dispose writes a line to the service's input and waits for it to exit.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Renbelix.Client.Doc;
using Renbelix.Client.View;
using Xunit;

namespace Renbelix.Tests
{
	public class DocTreeTests
	{
		[Fact]
		public void ChangesBelowANodeReachItAndItsRosterIsKeptByName()
		{
			ENode top = new ENode(null, "top");
			ENode folder = new ENode(top, "folder");
			ENode file = new ENode(folder, "file");
			top.AddChild(folder);
			folder.AddChild(file);
			ArrayList heard = new ArrayList();
			// Subscribed on top, yet it hears changes made on file two levels below, as the first
			// expected entry shows.
			top.PropertyChanged += delegate(ENode node, string property, object value, bool isPulse) {
				heard.Add(node.Name + " " + property + "=" + value + (isPulse ? " pulse" : ""));
			};
			folder.RosterAdd += delegate(ENode node, ENode child) { heard.Add("add " + child.DisplayName); };
			folder.RosterDelete += delegate(ENode node, ENode child) { heard.Add("delete " + child.DisplayName); };

			file["Size"] = 10;
			folder.PulseEvents();
			// The expected events show that adding a child under a name the roster already has
			// raises delete for the old node, then add for the new one. The later
			// RemoveChild(file) adds no event, since file is no longer in the roster.
			ENode again = new ENode(folder, "file");
			// Heard before AddChild: the constructor's parent already carries the change up to
			// top.
			again.DisplayName = "file again";
			folder.AddChild(again);
			folder.RemoveChild(file);

			Assert.Equal(new string[] { "file Size=10", "folder DisplayName=folder pulse", "file DisplayName=file again",
				"delete file", "add file again" }, heard.ToArray());
			Assert.Same(again, top.forPath("/top/folder/file"));
			Assert.Same(folder, top.forPath("/top/folder/"));	// as ExploreNode names a shared folder
			Assert.Equal("/top/folder/file", again.Path);
		}

		[Fact]
		public void AChildListShowsANodesChildrenAsTheyComeChangeAndGo()
		{
			ENode folder = new ENode(null, "folder");
			ENode first = new ENode(folder, "first");
			folder.AddChild(first);
			using (ChildList list = new ChildList())
			{
				list.ColumnProperties = new string[] { "DisplayName", "Size" };
				first["Size"] = 1;
				// The list is attached after first's Size is set and before second arrives. The
				// single row showing "3" proves it follows both the add and the later change.
				list.CurrentNode = folder;
				ENode second = new ENode(folder, "second");
				second["Size"] = 2;
				folder.AddChild(second);
				second["Size"] = 3;
				folder.RemoveChild(first);

				ListViewItem row = Assert.Single(list.Items.Cast<ListViewItem>());
				Assert.Equal(new string[] { "second", "3" }, new string[] { row.Text, row.SubItems[1].Text });
			}
		}

		[Fact]
		public void AnAlertPanelWithNoAlertSelectedOffersNeitherSilencingTask()
		{
			using (AlertPanel panel = new AlertPanel())
			{
				Assert.Equal(GridPanel.TaskState.Hidden, panel.QueryContext("alertDisable"));
				Assert.Equal(GridPanel.TaskState.Hidden, panel.QueryContext("alertEnable"));
			}
		}

		[Fact]
		public void AFolderPanelAttachedToNoFolderIsLeftWithTheDefaultCursor()
		{
			using (FolderPanel panel = new FolderPanel())
			{
				panel.Attach(null);
				Assert.Same(Cursors.Default, panel.Cursor);
			}
		}

		[Fact]
		public void AGridPanelListsItsNodesChildrenAndHearsTheirChangesUntilDetached()
		{
			ENode book = new ENode(null, "book");
			ENode ann = new ENode(book, "ann");
			ann["Email"] = "ann@example.com";
			book.AddChild(ann);
			// bob's first Email, set before AddChild, is still heard, because bob's parent is
			// already book. ann's change after Detach must not appear in Heard.
			using (HearingPanel panel = new HearingPanel())
			{
				panel.Columns = new string[] { "DisplayName", "Email" };
				panel.Attach(book);
				ENode bob = new ENode(book, "bob");
				bob["Email"] = "bob@example.com";
				book.AddChild(bob);
				bob["Email"] = "bob@example.org";
				book.RemoveChild(ann);

				ListViewItem row = Assert.Single(panel.Grid.ListView.Items.Cast<ListViewItem>());
				Assert.Equal(new string[] { "bob", "bob@example.org" }, new string[] { row.Text, row.SubItems[1].Text });
				panel.Detach();
				ann["Email"] = "ann@example.org";
				Assert.Equal(new string[] { "bob Email=bob@example.com", "add bob", "bob Email=bob@example.org", "delete ann" },
					panel.Heard.ToArray());
			}
		}

		/// <summary>
		/// Records only Email changes and roster events, by node name, so the test can check
		/// exactly what the panel was told.
		/// </summary>
		class HearingPanel : GridPanel
		{
			public ArrayList Heard = new ArrayList();

			protected override void OnPropertyChanged(ENode node, string property, object newValue, bool isPulse)
			{
				if (property == "Email")
					Heard.Add(node.Name + " " + property + "=" + newValue);
			}

			protected override void OnRosterAdd(ENode child)
			{
				Heard.Add("add " + child.Name);
			}

			protected override void OnRosterDelete(ENode child)
			{
				Heard.Add("delete " + child.Name);
			}
		}
	}

	/// <summary>
	/// The client's tree (SecondProcess "tree") over the service's entities ("service"), each in
	/// a process of its own as they run.
	/// </summary>
	[Collection("Engine")]
	public class ServiceTreeTests : IDisposable
	{
		Process service;

		public ServiceTreeTests()
		{
			// Set before the service process starts, so that process runs on this test's own data
			// folder.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), SecondProcess.App + "." + Guid.NewGuid().ToString("N")));
			service = SecondProcess.Start("service");
			Assert.Equal("started", service.StandardOutput.ReadLine());
		}

		public void Dispose()
		{
			service.StandardInput.WriteLine();
			service.WaitForExit();
		}

		static string[] Client(params string[] job)
		{
			Process client = SecondProcess.Start(new string[] { "tree" }.Concat(job).ToArray());
			// ReadToEnd returns only once the client has closed its output. Empty entries from the
			// final newline are dropped.
			string[] seen = client.StandardOutput.ReadToEnd().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			client.WaitForExit();
			return seen;
		}

		[Fact]
		public void AddressBookNodeAddsAndClearsAContactInTheServicesAddressBook()
		{
			Assert.Equal(new string[] { "Ann, Ann <ann@example.com>", "0 0" }, Client("contact"));
		}

		[Fact]
		public void AnAlertNodeShowsAnAlertThatAlertsRaisedItsClassCanBeSilencedAndTheClientReleasesIt()
		{
			Assert.Equal(new string[] { "Backup Problem: /home/ann could not be backed up: denied True", "False", "removed True" },
				Client("alert", "FileSharing.ProblemFolder", "/home/ann", "denied"));
		}
	}
}
