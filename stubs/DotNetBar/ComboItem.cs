// Stand-in for DevComponents.Editors' ComboItem: an entry of a ComboBoxItem's list, shown by its
// Text and carrying a Tag.
namespace DevComponents.Editors
{
	public class ComboItem
	{
		public string Text { get; set; }

		public object Tag { get; set; }

		public override string ToString()
		{
			return Text;
		}
	}
}
