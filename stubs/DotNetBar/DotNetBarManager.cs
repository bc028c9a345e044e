// Stand-in for DevComponents.DotNetBar's DotNetBarManager: builds a form's bars and items from
// the definition file that DefinitionName names, docks them in its dock sites, and raises
// ItemClick (sender: the item) and ContainerLoadControl (sender: the container item).
//
// The definition is a manifest resource of the assembly of the control that holds the bars
// (ParentForm, else the dock sites' parent, or a base class of it) whose name is DefinitionName
// or ends with "." + DefinitionName. It is read when a dock site is first shown, or at the first
// GetItem/GetItemBar. Its form:
//
//   <bars>
//     <bar name="..." text="..." dock="Top|Bottom|Left|Right" menu="true">  (no dock: not shown;
//                                                                            menu: a menu bar)
//       <button name="..." category="..." text="..." tooltip="..." visible="false" enabled="false">
//         ...sub-items...
//       </button>
//       <label ...>...items of its group...</label>
//       <container .../>  <combo ...><item text="..." tag="..."/></combo>
//     </bar>
//   </bars>
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DevComponents.Editors;

namespace DevComponents.DotNetBar
{
	public class DotNetBarManager : Component
	{
		private readonly ArrayList bars = new ArrayList();
		private readonly List<eShortcut> autoDispatchShortcuts = new List<eShortcut>();
		private DockSite topDockSite;
		private DockSite bottomDockSite;
		private DockSite leftDockSite;
		private DockSite rightDockSite;
		private bool loaded;

		public DotNetBarManager()
		{
			AllowUserBarCustomize = true;
			ShowCustomizeContextMenu = true;
		}

		public DotNetBarManager(IContainer container) : this()
		{
			container.Add(this);
		}

		public event EventHandler ItemClick;

		public event EventHandler ContainerLoadControl;

		public string DefinitionName { get; set; }

		public Form ParentForm { get; set; }

		public bool AllowUserBarCustomize { get; set; }

		public bool ShowCustomizeContextMenu { get; set; }

		public bool ThemeAware { get; set; }

		public eDotNetBarStyle Style { get; set; }

		/// <summary>
		/// Shortcut keys left to the focused control. No item here takes a shortcut key, so the
		/// list is only kept.
		/// </summary>
		public List<eShortcut> AutoDispatchShortcuts
		{
			get { return autoDispatchShortcuts; }
		}

		public DockSite TopDockSite
		{
			get { return topDockSite; }
			set { topDockSite = Watch(value); }
		}

		public DockSite BottomDockSite
		{
			get { return bottomDockSite; }
			set { bottomDockSite = Watch(value); }
		}

		public DockSite LeftDockSite
		{
			get { return leftDockSite; }
			set { leftDockSite = Watch(value); }
		}

		public DockSite RightDockSite
		{
			get { return rightDockSite; }
			set { rightDockSite = Watch(value); }
		}

		/// <summary>
		/// The first item of that name on a bar; with subItemsSearch, also among the items'
		/// sub-items.
		/// </summary>
		public BaseItem GetItem(string name)
		{
			return GetItem(name, false);
		}

		public BaseItem GetItem(string name, bool subItemsSearch)
		{
			Load();
			foreach (Bar bar in bars)
			{
				BaseItem item = Find(bar.Items, name, subItemsSearch);
				if (item != null)
					return item;
			}
			return null;
		}

		/// <summary>
		/// The bar that holds the item, or null.
		/// </summary>
		public Bar GetItemBar(BaseItem item)
		{
			Load();
			return item == null ? null : item.ContainerBar;
		}

		internal void OnItemClick(BaseItem item)
		{
			if (ItemClick != null)
				ItemClick(item, EventArgs.Empty);
		}

		internal static BaseItem Find(SubItemsCollection items, string name, bool deep)
		{
			foreach (BaseItem item in items)
			{
				if (item.Name == name)
					return item;
			}
			if (deep)
			{
				foreach (BaseItem item in items)
				{
					BaseItem found = Find(item.SubItems, name, true);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		private DockSite Watch(DockSite site)
		{
			if (site != null)
				site.HandleCreated += new EventHandler(site_HandleCreated);
			return site;
		}

		private void site_HandleCreated(object sender, EventArgs e)
		{
			Load();
		}

		/// <summary>
		/// Reads the definition once, as soon as the control that holds the bars is known.
		/// </summary>
		private void Load()
		{
			if (loaded || DefinitionName == null)
				return;
			Control host = ParentForm;
			foreach (DockSite site in new DockSite[] { topDockSite, bottomDockSite, leftDockSite, rightDockSite })
			{
				if (host == null && site != null)
					host = site.Parent;
			}
			if (host == null)
				return;
			loaded = true;

			XmlDocument definition = new XmlDocument();
			using (Stream stream = OpenDefinition(host.GetType()))
				definition.Load(stream);

			ArrayList containers = new ArrayList();
			foreach (XmlElement element in definition.DocumentElement.SelectNodes("bar"))
			{
				DockStyle side = DockStyle.None;
				if (element.GetAttribute("dock") != "")
					side = (DockStyle)Enum.Parse(typeof(DockStyle), element.GetAttribute("dock"));
				Bar bar = new Bar(element.GetAttribute("name"), element.GetAttribute("text"), side,
					element.GetAttribute("menu") == "true");
				bar.Owner = this;
				foreach (XmlElement child in element.SelectNodes("*"))
					bar.Items.Add(ReadItem(child, containers));
				bars.Add(bar);

				DockSite site = SiteFor(side);
				if (site != null)
				{
					if (site.Dock == DockStyle.None)
						site.Dock = side;
					site.AddBar(bar);
				}
				else
					bar.RecalcLayout();
			}

			foreach (ControlContainerItem container in containers)
			{
				if (ContainerLoadControl != null)
					ContainerLoadControl(container, EventArgs.Empty);
			}
		}

		private Stream OpenDefinition(Type hostType)
		{
			for (Type type = hostType; type != null; type = type.BaseType)
			{
				Assembly assembly = type.Assembly;
				foreach (string resource in assembly.GetManifestResourceNames())
				{
					if (resource == DefinitionName || resource.EndsWith("." + DefinitionName))
						return assembly.GetManifestResourceStream(resource);
				}
			}
			throw new FileNotFoundException("No bar definition resource " + DefinitionName +
				" beside " + hostType.FullName);
		}

		private DockSite SiteFor(DockStyle side)
		{
			switch (side)
			{
				case DockStyle.Top: return topDockSite;
				case DockStyle.Bottom: return bottomDockSite;
				case DockStyle.Left: return leftDockSite;
				case DockStyle.Right: return rightDockSite;
			}
			return null;
		}

		private static BaseItem ReadItem(XmlElement element, ArrayList containers)
		{
			BaseItem item;
			switch (element.Name)
			{
				case "button":
					item = new ButtonItem();
					break;
				case "label":
					item = new LabelItem();
					break;
				case "container":
					item = new ControlContainerItem();
					containers.Add(item);
					break;
				case "combo":
					ComboBoxItem combo = new ComboBoxItem();
					foreach (XmlElement entry in element.SelectNodes("item"))
					{
						ComboItem comboItem = new ComboItem();
						comboItem.Text = entry.GetAttribute("text");
						if (entry.HasAttribute("tag"))
							comboItem.Tag = entry.GetAttribute("tag");
						combo.Items.Add(comboItem);
					}
					if (combo.Items.Count > 0)
						combo.SelectedItem = combo.Items[0];
					item = combo;
					break;
				default:
					throw new XmlException("Unknown bar item <" + element.Name + ">");
			}
			item.Name = element.GetAttribute("name");
			item.Category = element.GetAttribute("category");
			item.Text = element.GetAttribute("text");
			item.Tooltip = element.GetAttribute("tooltip");
			item.Visible = element.GetAttribute("visible") != "false";
			item.Enabled = element.GetAttribute("enabled") != "false";
			if (!(item is ComboBoxItem))
			{
				foreach (XmlElement child in element.SelectNodes("*"))
					item.SubItems.Add(ReadItem(child, containers));
			}
			return item;
		}
	}
}
