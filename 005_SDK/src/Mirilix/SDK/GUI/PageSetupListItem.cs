using System;

namespace Mirilix.SDK.GUI
{
	/// <summary>
	/// A page setup in a combo box: native, custom or a named global one, sorted by its index.
	/// </summary>
	public class PageSetupListItem : IComparable
	{
		private pbPageSetupTypeEnu	m_eType;
		private string				m_sName;
		private int					m_nIndex;
		private bool				m_bReadOnly;

		public PageSetupListItem(pbPageSetupTypeEnu pType, string pName, int pIndex, bool pReadOnly)
		{
			m_eType		= pType;
			m_sName		= pName;
			m_nIndex	= pIndex;
			m_bReadOnly	= pReadOnly;
		}

		public string Name
		{
			get { return m_sName; }
		}

		public pbPageSetupTypeEnu PageSetupType
		{
			get { return m_eType; }
		}

		public int CompareTo(object obj)
		{
			return m_nIndex.CompareTo(((PageSetupListItem)obj).m_nIndex);
		}

		public override string ToString()
		{
			return m_sName;
		}
	}
}
