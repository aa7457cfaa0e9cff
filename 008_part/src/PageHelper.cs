/*
 * Holds the page and section model that PageHandler builds and the range result it returns.
 * PageInfo is one page, linked to every section that uses it; SectionInfo keeps its pages in
 * order, marks selected ones and collapses runs of selected pages into a PageRange whose string
 * uses the same pNsM-pNsM form that ParsePageRange reads.
 */
using System;
using System.Collections;
using System.Text;
using Mirilix.SDK;

using Word = Microsoft.Office.Interop.Word;

/// <summary>
/// One document page; a page shared by two sections keeps both in its section list, in the order
/// they were linked.
/// </summary>
internal class PageInfo
{
	public PageInfo(int pNumber)
	{
		m_oSectionList = new ArrayList();
		m_nPageNumber = pNumber;
		m_bSelected = false;
	}

	public void AddSection(SectionInfo pSection)
	{
		m_oSectionList.Add(pSection);
	}

	public int GetFirstSectionIndex()
	{
		if (m_oSectionList.Count > 0)
		{
			return ((SectionInfo)m_oSectionList[0]).Index;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Format "Page N Sec S", with S the first linked section or 1 when none is linked; e.g. page 2
	/// shared by sections 1 and 2 gives "Page 2 Sec 1". SetPagesToPlot parses this format back.
	/// </summary>
	public string SheetName
	{
		get
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Page ");
			sb.Append(m_nPageNumber);
			sb.Append(" Sec ");
			int sect = 1;
			if (m_oSectionList.Count > 0)
			{
				sect = ((SectionInfo)m_oSectionList[0]).Index;
			}
			sb.Append(sect);
			return sb.ToString();
		}
	}

	public bool IsSelected
	{
		get { return m_bSelected; }
		set { m_bSelected = value; }
	}

	public int PageNumber
	{
		get { return m_nPageNumber; }
	}
	
	private ArrayList m_oSectionList;
	private int m_nPageNumber;
	private bool m_bSelected;
}

/// <summary>
/// Result for one section: the comma-joined range string, the number of selected pages and their
/// names. Width and height start at fixed defaults that callers may override.
/// </summary>
internal class PageRange
{
	private ArrayList m_oDocumentPageNames;
	private int m_nDocumentPageCount;
	private double m_dPageWidth;
	private double m_dPageHeight;
	private string m_strRange;

	public PageRange(string pRangeString, int pPageCount, ArrayList pPageNames)
	{
		m_strRange = pRangeString;
		m_nDocumentPageCount = pPageCount;
		m_dPageWidth = 612;
		m_dPageHeight = 792;
		m_oDocumentPageNames = pPageNames;
	}

	public int PageCount 
	{
		get 
		{
			return this.m_nDocumentPageCount; 
		}
	}

	public override String ToString()
	{
		return this.m_strRange;
	}

	public double PageWidth
	{
		get
		{
			return m_dPageWidth;
		}
		set
		{
			m_dPageWidth = value;
		}
	}

	public double PageHeight
	{
		get
		{
			return m_dPageHeight;
		}
		set
		{
			m_dPageHeight = value;
		}
	}

	public ArrayList PageNames
	{
		get
		{
			return m_oDocumentPageNames;
		}
	}
}

internal class SectionInfo
{
	private ArrayList m_oPageList;
	/// <summary>
	/// The page most recently passed to SetPage, which is the section's last page once AddSection
	/// finishes; the next section reads it to share a boundary page.
	/// </summary>
	private PageInfo m_oPageInfo;
	private int m_nSectionIndex;
	/// <summary>
	/// Set for a continuous section whose first page belongs to the previous one; BuildPageRange
	/// then skips that page.
	/// </summary>
	private bool m_bStartsAfterPage;
	private Word.WdSectionStart m_oSectionStart;
	/// <summary>
	/// Last page number of the previous section, set by PageHandler.AddSection.
	/// </summary>
	private int m_nPagesBefore;


	public SectionInfo(int pIndex)
	{
		m_nSectionIndex = pIndex;
		m_oPageList = new ArrayList();
		m_oPageInfo = null;
		m_bStartsAfterPage = false;
		m_oSectionStart = Word.WdSectionStart.wdSectionNewPage;
		m_nPagesBefore = 0;
	}

	/// <summary>
	/// Links both ways: the page records this section and the section appends the page.
	/// </summary>
	public void SetPage(PageInfo page)
	{
		m_oPageInfo = page;
		page.AddSection(this);
		m_oPageList.Add(page);
	}

	public void SelectPageNumber(int num)
	{
		foreach(PageInfo pi in m_oPageList)
		{
			if (num == pi.PageNumber)
			{
				pi.IsSelected = true;
			}
		}
	}

	public bool ContainsPage(int num)
	{
		foreach(PageInfo pi in m_oPageList)
		{
			if (num == pi.PageNumber)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Walks the pages in order and turns each run of consecutive selected entries into
	/// "pFsX-pLsY". E.g. pages 1-4 of section 1 with 1, 2 and 4 selected give "p1s1-p2s1,p4s1-p4s1"
	/// and a count of 3. Returns null when nothing is selected.
	/// </summary>
	public PageRange BuildPageRange()
	{
		ArrayList list = new ArrayList();
		ArrayList lst2 = new ArrayList();
        int count = 0;

		int p = 0;
        // The shared first page of a continuation is left to the previous section's range.
        if (m_bStartsAfterPage)
        {
			p = 1;
        }

		int first = -1;
        int last = -1;
		bool overlap = false;

		for (int i = p; i < m_oPageList.Count; i ++)
		{
			PageInfo pi = (PageInfo)m_oPageList[i];

			if (pi.IsSelected)
			{
				if (first == -1)
				{
                    // Only a run starting at the section's first considered page is adjusted. Even
                    // start with PageOffset 4: 4 is even, so the run begins at page 5 tagged with
                    // the previous section, giving e.g. "p5s1-p6s2" and "Page 5 Sec 1" placed
                    // first in the names. Odd start does the same when PageOffset is odd.
                    if (i == p)
                    {
						switch (m_oSectionStart)
						{
							case Word.WdSectionStart.wdSectionEvenPage:
								if (((m_nPagesBefore) % 2) == 0)
								{
									first = (m_nPagesBefore + 1);
									overlap = true;
								}
								else
								{
									first = pi.PageNumber;
									overlap = false;
								}
								break;

							case Word.WdSectionStart.wdSectionOddPage:
								if (((m_nPagesBefore) % 2) == 1)
								{
									first = (m_nPagesBefore + 1);
									overlap = true;
								}
								else
								{
									first = pi.PageNumber;
									overlap = false;
								}
								break;

							default:
								first = pi.PageNumber;
                                overlap = false;
								break;
						}
                    }
                    else
                    {
						first = pi.PageNumber;
                        overlap = false;
                    }
				}

				// Counts selected pages only; names inserted for an adjusted start are not
				// counted.
				count ++;
				lst2.Add("Page " + pi.PageNumber + " Sec " + m_nSectionIndex);
			}
            else
            {
				if (first != -1)
				{
					// The run ends at the entry just before the first unselected one.
					PageInfo piPrior = ((PageInfo)m_oPageList[i - 1]);
					last = piPrior.PageNumber;
					int redundant = m_nSectionIndex;
					if (overlap)
					{
						redundant = m_nSectionIndex - 1;
						lst2.Insert(0, "Page " + first + " Sec " + redundant);
					}

					string str = "p" + first + "s" + redundant + "-p" + last + "s" + m_nSectionIndex;

					list.Add(str);
					first = -1; //Reset
					overlap = false;
				}
            }
		}

		//Add if there is one at the end.
		if (first != -1)
		{
			// A run reaching the end of the list closes on the section's last page.
			last = this.PageInfo.PageNumber;
			int redundant = m_nSectionIndex;
			if (overlap)
			{
				redundant = m_nSectionIndex - 1;
				lst2.Insert(0, "Page " + first + " Sec " + redundant);
			}

			string str = "p" + first + "s" + redundant + "-p" + last + "s" + m_nSectionIndex;
			list.Add(str);
		}

		if (list.Count > 0)
		{
			StringBuilder sb = new StringBuilder();
			
			for (int i = 0; i < list.Count; i ++)
			{
				sb.Append((string)list[i]);
				if (i != list.Count - 1)
				{
					sb.Append(",");
				}
			}

			return new PageRange(sb.ToString(), count, lst2);
		}
        else
        {
            return null;
        }
	}

	public int Index
	{
		get { return m_nSectionIndex; }
	}

	public PageInfo PageInfo
	{
		get { return m_oPageInfo; }
	}

	public bool IsContinuation
	{
		get { return m_bStartsAfterPage; }
		set { m_bStartsAfterPage = value; }
	}

	public Word.WdSectionStart StartType
	{
		get { return m_oSectionStart; }
		set { m_oSectionStart = value; }
	}

	public int PageOffset
	{
		get { return m_nPagesBefore; }
		set { m_nPagesBefore = value; }
	}
}
