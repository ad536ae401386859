/*
 * Fills a WPF ComboBox from a list of strings, replacing its previous items; each string becomes
 * the Content of a new ComboBoxItem, in list order.
 */
using System.Collections.Generic;

using System.Windows.Controls;	// for ComboBox


namespace LordeZo
{
	public class WPF_GUIcontrolsHelper
	{

		public static void SetComboBoxItems(ComboBox theComboBox, List<string> itemStrings)
		{
			// - clear it
			theComboBox.Items.Clear();


			// - add them
			for (int ii = 0; ii < itemStrings.Count; ii++)
			{
				ComboBoxItem item = new ComboBoxItem();
				item.Content = itemStrings[ii];
				theComboBox.Items.Add(item);
			}
		}

	}
}
