using System.Windows.Forms;

namespace Mirilix.SDK
{
	/// <summary>
	/// One item of a plug-in's list (a list view row); ajs() returns a copy.
	/// </summary>
	public class PluginItem : ListViewItem
	{
		public PluginItem()
		{
		}

		public PluginItem ajs()
		{
			PluginItem copy = new PluginItem();
			copy.Text = this.Text;
			for (int i = 1; i < this.SubItems.Count; i++)
			{
				copy.SubItems.Add(this.SubItems[i].Text);
			}
			copy.ImageIndex = this.ImageIndex;
			copy.Tag = this.Tag;
			return copy;
		}
	}
}
