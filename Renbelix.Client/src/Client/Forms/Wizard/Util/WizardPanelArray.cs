using System.Collections;
using Renbelix.Client.Forms.Wizard.Panels;

namespace Renbelix.Client.Forms.Wizard.Util
{
	/// <summary>
	/// A wizard's panels, in the order of its steps.
	/// </summary>
	public class WizardPanelArray : CollectionBase
	{
		public void AddPanel(BaseWizardPanel panel)
		{
			List.Add(panel);
		}

		public BaseWizardPanel this[int index]
		{
			get { return (BaseWizardPanel) List[index]; }
		}

		/// <summary>
		/// The index of the panel whose control Name is name; -1 when there is none.
		/// </summary>
		public int Find(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name == name)
					return i;
			}
			return -1;
		}
	}
}
