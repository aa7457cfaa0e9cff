namespace Mirilix.SDK
{
	/// <summary>
	/// One paper form of the PDF printer (size in inches).
	/// </summary>
	public class Media
	{
		private int		m_nID;
		private string	m_sMediaName;
		private double	m_dWidth;
		private double	m_dHeight;
		private bool	m_bDisplay;

		public Media(int pID, string pMediaName, double pWidth, double pHeight, bool pDisplay)
		{
			m_nID			= pID;
			m_sMediaName	= pMediaName;
			m_dWidth		= pWidth;
			m_dHeight		= pHeight;
			m_bDisplay		= pDisplay;
		}

		public int ID { get { return m_nID; } }
		public string MediaName { get { return m_sMediaName; } }
		public double Width { get { return m_dWidth; } }
		public double Height { get { return m_dHeight; } }
		public bool Display { get { return m_bDisplay; } }

		public override string ToString()
		{
			return m_sMediaName;
		}
	}
}
