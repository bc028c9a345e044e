using System.Collections;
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
			top.PropertyChanged += delegate(ENode node, string property, object value, bool isPulse) {
				heard.Add(node.Name + " " + property + "=" + value + (isPulse ? " pulse" : ""));
			};
			folder.RosterAdd += delegate(ENode node, ENode child) { heard.Add("add " + child.DisplayName); };
			folder.RosterDelete += delegate(ENode node, ENode child) { heard.Add("delete " + child.DisplayName); };

			file["Size"] = 10;
			folder.PulseEvents();
			ENode again = new ENode(folder, "file");
			again.DisplayName = "file again";
			folder.AddChild(again);
			folder.RemoveChild(file);

			Assert.Equal(new string[] { "file Size=10", "folder DisplayName=folder pulse", "file DisplayName=file again",
				"delete file", "add file again" }, heard.ToArray());
			Assert.Same(again, top.forPath("/top/folder/file"));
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
	}
}
