using System.Collections;

namespace Mirilix.SDK
{
	/// <summary>
	/// A plug-in's list of items shown in the list editor. The member names are the ones its
	/// callers use: ᐁ() count, ajn(i) item at, ajk() clear, ᐁ(item) add; gb numbers new items.
	/// </summary>
	public class ItemSource
	{
		public static uint gb;

		private ArrayList m_oItems = new ArrayList();

		public int ᐁ()
		{
			return m_oItems.Count;
		}

		public PluginItem ajn(int pIndex)
		{
			return (PluginItem)m_oItems[pIndex];
		}

		public void ajk()
		{
			m_oItems.Clear();
		}

		public void ᐁ(PluginItem pItem)
		{
			m_oItems.Add(pItem);
		}
	}
}
