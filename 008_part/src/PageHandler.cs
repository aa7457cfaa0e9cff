/*
 * Maps a Word document's sections onto the pages they occupy and turns page selections into
 * per-section print ranges. BuildSections asks Word for each section's first and last page number
 * and fills two shared lists: SectionInfo objects in section order, and PageInfo objects, one per
 * page. A page that a continuous section shares with the section before it is created once and
 * linked to both. ParsePageRange rebuilds those lists and converts a user range string into page
 * names such as "Page 3 Sec 2"; SetPagesToPlot marks those names as selected and asks each section
 * for its PageRange, so it needs BuildSections to have run first.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Mirilix.SDK;

using Word = Microsoft.Office.Interop.Word;

internal class PageHandler
{
	/// <summary>
	/// Source of the Word document queried by BuildSections and the page-number helpers.
	/// </summary>
	private WordNativeDoc m_oDocHelper;
	/// <summary>
	/// One SectionInfo per Word section, stored so section number N sits at position N - 1;
	/// SetPagesToPlot and AddSection index it that way.
	/// </summary>
	private ArrayList m_oSectHelpers;
	/// <summary>
	/// PageInfo objects in creation order; a page shared with a continuous section is added only
	/// once, so the count is pages, not section-page pairs.
	/// </summary>
	private ArrayList m_oPageHelpers;

	public PageHandler(WordNativeDoc pNativeDoc)
	{
		m_oDocHelper = pNativeDoc;
		m_oSectHelpers = new ArrayList();
		m_oPageHelpers = new ArrayList();
	}

	public int PageInfoCount
	{
		get { return m_oPageHelpers.Count ; }
	}

	/// <summary>
	/// Names come from PageInfo.SheetName in list order, so a shared page is named after the first
	/// section it was linked to.
	/// </summary>
	public string[] GetPageNames()
	{
		ArrayList list = new ArrayList();

		for (int i = 0; i < this.PageInfoCount; i ++)
		{
			list.Add(GetPageName(i));
		}

		return (string[])list.ToArray(typeof(string));
	}

	/// <summary>
	/// Returns null when any token fails to parse, since every exception is caught and logged;
	/// tokens with more than one dash add nothing. Duplicates are kept, so "2,2" yields the page
	/// twice.
	/// </summary>
	public string[] ParsePageRange(string range)
	{
		try
		{
			//Step 1 - Get Pages and sections
			BuildSections();

			//Step 2 - Parse the range strings
			ArrayList piList = new ArrayList(); 

			// Lowercasing lets "P2S1" match the lowercase p and s markers; the lists were rebuilt
			// just above, so matches reflect the current layout.
			string[] pages = range.ToLower().Split(',');

			foreach(string page in pages)
			{
				string range2 = page.Trim();
				string[] items = range2.Split('-');

				if (items.Length == 1)
				{
					string item = items[0].Trim();

					// The pNsM form names page N of section M; e.g. "p3s2" gives posP 0 and posS
					// 2, page text "3" and section text "2". The s must follow the p, otherwise
					// the token is read as a plain number.
					int posP = item.IndexOf("p");
					int posS = item.IndexOf("s");
					
					if (posP >= 0 && posS > posP)
					{
						string p = item.Substring(posP + 1, posS - posP - 1);
						string s = item.Substring(posS + 1);
						
						int first = int.Parse(p);
						int sect = int.Parse(s);

						foreach (SectionInfo ph in m_oSectHelpers)
						{
							if (ph.Index == sect)
							{
								if (ph.ContainsPage(first))
								{
									piList.Add("Page " + first.ToString() + " Sec " + sect.ToString());
								}
							}
						}
					}
					else
					{
						// A bare number matches every section holding that page, so a page shared
						// by two sections yields two names, e.g. "Page 5 Sec 1" and "Page 5 Sec
						// 2".
						int page1 = int.Parse(item);

						foreach (SectionInfo ph in m_oSectHelpers)
						{
							if (ph.ContainsPage(page1))
							{
								piList.Add("Page " + page1.ToString() + " Sec " + ph.Index.ToString());
							}
						}
					}
				}
				else if (items.Length == 2)
				{
					string stRange = items[0].Trim();
					string endRange = items[1].Trim();
					
					int posStartP = stRange.IndexOf("p");
					int posStartS = stRange.IndexOf("s");
					
					int posEndP = endRange.IndexOf("p");
					int posEndS = endRange.IndexOf("s");
					
					// Both ends must use the pNsM form for a section-aware range; a mix such as
					// "p1s1-4" falls to the plain branch, int.Parse throws and the method returns
					// null.
					if (posStartP >= 0 && posEndP >= 0 && posStartS > posStartP && posEndS > posEndP)
					{
						string sP = stRange.Substring(posStartP + 1, posStartS - posStartP - 1);
						string sS = stRange.Substring(posStartS + 1);

						int startPage = int.Parse(sP);
						int startSect = int.Parse(sS);

						string eP = endRange.Substring(posEndP + 1, posEndS - posEndP - 1);
						string eS = endRange.Substring(posEndS + 1);

						int endPage = int.Parse(eP);
						int endSect = int.Parse(eS);

						// Within one section each page from start to end is kept only if the
						// section holds it, so gaps are skipped rather than ending the loop.
						if (endSect == startSect)
						{
							foreach (SectionInfo ph in m_oSectHelpers)
							{
								if (ph.Index == startSect)
								{
									for (int h = startPage; h <= endPage; h ++)
									{
										if (ph.ContainsPage(h))
										{
											piList.Add("Page " + h.ToString() + " Sec " + startSect.ToString());
										}
									}
								}
							}
						}
						else if (endSect - startSect >= 1)
						{
							// Across sections, the start section contributes pages counting up
							// from startPage until the first number it does not hold, and the end
							// section contributes pages 1 through endPage that it holds. If
							// endSect is below startSect nothing is added.
							foreach (SectionInfo ph in m_oSectHelpers)
							{
								if (ph.Index == startSect)
								{
									for (int h = startPage; ph.ContainsPage(h); h ++ )
									{
										piList.Add("Page " + h.ToString() + " Sec " + startSect.ToString());
									}
								}

								if (ph.Index == endSect)
								{
									for (int h = 1; h <= endPage; h ++)
									{
										if (ph.ContainsPage(h))
										{
											piList.Add("Page " + h.ToString() + " Sec " + endSect.ToString());
										}
									}
								}
							}
						}
			
						// Sections strictly between the ends are appended after the end section's
						// pages, each counting from page 1 until the first missing number, so the
						// result is not in section order; e.g. p2s1-p1s4 lists section 1, section
						// 4, then sections 2 and 3.
						if (endSect - startSect > 1)
						{
							for (int k = startSect + 1; k < endSect; k ++)
							{
								foreach (SectionInfo ph in m_oSectHelpers)
								{
									if (ph.Index == k)
									{
										for (int h = 1; ph.ContainsPage(h); h ++)
										{
											piList.Add("Page " + h.ToString() + " Sec " + k.ToString());
										}
									}
								}
							}
						}
					}
					else
					{
						// Plain "a-b" output is grouped by section, then page; e.g. "2-3" over
						// sections holding pages 1-2 and 2-4 gives Page 2 Sec 1, Page 2 Sec 2,
						// Page 3 Sec 2.
						int first = int.Parse(stRange);
						int last = int.Parse(endRange);

						foreach (SectionInfo ph in m_oSectHelpers)
						{
							for (int k = first; k <= last; k ++)
							{
								if (ph.ContainsPage(k))
								{
									piList.Add("Page " + k.ToString() + " Sec " + ph.Index.ToString());
								}
							}
						}
					}
				}
			}

			return (string[])piList.ToArray(typeof(string));
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("PbWord.PageHandler.GetSheetNames()", null, pEx);
		}

		return null;
	}

	/// <summary>
	/// Returns an empty string for an index outside the page list rather than throwing.
	/// </summary>
	public string GetPageName(int pPageIndex)
	{
		if (pPageIndex >= 0 && pPageIndex < m_oPageHelpers.Count)
		{
			return ((PageInfo)m_oPageHelpers[pPageIndex]).SheetName;
		}

		return "";
	}

	public int CountPages()
	{
		return m_oPageHelpers.Count;
	}

	/// <summary>
	/// Returns -1 for an out-of-range index and, through PageInfo, for a page linked to no section.
	/// </summary>
	public int GetFirstSectionIndex(int pPageIndex)
	{
		if (pPageIndex >= 0 && pPageIndex < m_oPageHelpers.Count)
		{
			return ((PageInfo)m_oPageHelpers[pPageIndex]).GetFirstSectionIndex();
		}

		return -1;
	}

	/// <summary>
	/// Linear search by page name; the first page with that name wins and -1 means no match.
	/// </summary>
	public int FindFirstSectionIndex(string pSheetName)
	{
		for (int i = 0; i < CountPages(); i ++)
		{
			if (pSheetName == GetPageName(i))
			{
				return GetFirstSectionIndex(i);
			}
		}

		return -1;
	}

	/// <summary>
	/// Each item is split on spaces: four parts such as "Page 3 Sec 2" give page 3 of section 2,
	/// two parts such as "Page 3" give page 3 of section 1, and any other shape selects page 1 of
	/// section 1. A section number outside the list throws and null is returned. Selections are
	/// never cleared here; they accumulate until BuildSections recreates the pages.
	/// </summary>
	public Hashtable SetPagesToPlot(string[] pItems)
	{
		try
		{
			Hashtable pages = new Hashtable();

			foreach (string line in pItems)
			{
				string[] pagedata = line.Split(' ');
				int page = 1;
				int section = 1;
				if (pagedata.Length == 2)
				{
					page = int.Parse(pagedata[1]);
				}
				else if (pagedata.Length == 4)
				{
					page = int.Parse(pagedata[1]);
					section = int.Parse(pagedata[3]);
				}
				// Section numbers are 1-based, so section 2 sits at position 1.
				SectionInfo ph = (SectionInfo)m_oSectHelpers[section - 1];
				ph.SelectPageNumber(page);
			}

			//Rebuild the pages array
			for (int i = 0; i < m_oSectHelpers.Count; i ++)
			{
				SectionInfo ph = (SectionInfo)m_oSectHelpers[i];
				// Sections with no selected pages return null and are left out, so the table holds
				// only sections with output, keyed by section number.
				PageRange ri = ph.BuildPageRange();

				if (ri != null)
				{
					pages.Add(ph.Index, ri);
				}
			}

			return pages;
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("PbWord.PageHandler.SetPagesToPlot()", null, pEx);
		}

		return null;
	}

	/// <summary>
	/// Rebuilds both lists from scratch. Each section's pages are committed one iteration late,
	/// once the next section's start type shows whether the boundary page is shared. On an
	/// exception the lists stay as far as they were built.
	/// </summary>
	public void BuildSections()
	{
		try
		{
			//Get total sections
			int sectCount = m_oDocHelper.GetWordDocument().Sections.Count;

			// Clearing drops earlier PageInfo objects and with them any selection made by
			// SetPagesToPlot.
			m_oSectHelpers.Clear();
			m_oPageHelpers.Clear();

			//Create a bunch of helpers here.
			for (int i = 0; i < sectCount; i ++)
			{
				// SectionInfo indexes match Word's 1-based section numbers.
				m_oSectHelpers.Add(new SectionInfo(i + 1));
			}


			int startPage = 1;
			int lastSectEnd = -1;
			// Carries the previous section's last page into the next iteration, where it ends that
			// section's page run.
			int firstSectPage = -1;

			// True while the section being collected begins on a page it shares with the section
			// before it.
			bool firstPageInSection = false;

			// pageMode true asks Word for the adjusted page number, which follows the document's
			// own numbering settings rather than the physical page count.
			startPage = GetStartOfSection(m_oDocHelper.GetWordDocument().Sections[1], true);
			
			for (int i = 1; i <= sectCount; i ++)
			{
                // Processes pending window messages so the host UI stays responsive during the
                // Word calls of a long document.
                System.Windows.Forms.Application.DoEvents();

				Word.Section section = m_oDocHelper.GetWordDocument().Sections[i];
				// oStart is the start type of the section committed in this iteration, the one
				// before the current; the first section is treated as starting on a new page.
				Word.WdSectionStart oStart = Word.WdSectionStart.wdSectionNewPage;
				if (i>1)
				{
					Word.Section sectionPrior = m_oDocHelper.GetWordDocument().Sections[i-1];
					oStart = sectionPrior.PageSetup.SectionStart;
				}

				lastSectEnd = (int)GetEndOfSection(section, true);

				// Worked case: section 1 covers pages 1-2 and section 2 is continuous, ending on
				// page 3. At i = 2, pages 1-2 go to section 1, startPage becomes 2 and the flag is
				// set, so the final call gives section 2 page 2 as shared and page 3 as new.
				switch (section.PageSetup.SectionStart)
				{
					case Word.WdSectionStart.wdSectionContinuous:
					case Word.WdSectionStart.wdSectionNewColumn:
						//Add to the prior
						if (i > 1)
						{
							// Commits the previous section, ending on its own last page; the
							// current section then starts on that same page.
							AddSection(i - 1, firstPageInSection, startPage, firstSectPage, oStart);
							
							startPage = firstSectPage; //Shift start page
							firstPageInSection = true;
						}

						break;

					case Word.WdSectionStart.wdSectionNewPage:
					case Word.WdSectionStart.wdSectionEvenPage:
					case Word.WdSectionStart.wdSectionOddPage:

						//Current section is this one
						if (i > 1)
						{
							// Commits the previous section; the current one starts on the page
							// Word reports for its first character.
							AddSection(i - 1, firstPageInSection, startPage, firstSectPage, oStart);

							startPage = GetStartOfSection(section, true);
						}

						firstPageInSection = false;
						break;
				}

				//Last section make sure we finish it off properly
				if (i == sectCount)
				{
					// The last section has no successor to trigger its commit, so it is added here
					// with its own start type and end page.
					AddSection(i, firstPageInSection, startPage, lastSectEnd, section.PageSetup.SectionStart);
				}

				firstSectPage = lastSectEnd;
			}
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("PbWord.PageHandler.BuildSections()", null, pEx);
		}
	}

	/// <summary>
	/// Reads the page number of the section's first character through a one-character range; any
	/// failure is logged and yields 1.
	/// </summary>
	private int GetStartOfSection(Word.Section sect, bool pageMode)
	{
		try
		{
			int rngStart = sect.Range.Start;

			int rngEnd = rngStart + 1;

			object startChar = (object)rngStart;
			object endChar = (object)rngEnd;

			int results = 1;

			if (pageMode)
			{
				results = Convert.ToInt32(m_oDocHelper.GetWordDocument().Range(ref startChar, ref endChar).get_Information(Word.WdInformation.wdActiveEndAdjustedPageNumber));
			}
			else
			{
				results = Convert.ToInt32(m_oDocHelper.GetWordDocument().Range(ref startChar, ref endChar).get_Information(Word.WdInformation.wdActiveEndPageNumber));
			}

			return results;
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("PbWord.PageHandler.GetStartOfSection()", "Section: " + sect.Index.ToString(), pEx);
			return 1;
		}
	}

	/// <summary>
	/// Gets the page of the section's last characters. The character offsets depend on the Word
	/// version, read by late binding; if it cannot be read the default 9.0 applies. Failures return
	/// 1.
	/// </summary>
	private int GetEndOfSection(Word.Section sect, bool pageMode)
	{
		try
		{
			double version = 9.0;
			
			//Try get the version
			try
			{
				object obj = sect.Application;
				string ver = (string)obj.GetType().InvokeMember("Version", System.Reflection.BindingFlags.GetProperty, null, obj, null);
				version = double.Parse(ver, PushbuttonPub.NFI);
			}
			catch (Exception)
			{
                // Ignored.
			}

			int rngEnd = sect.Range.End;

			int rngSt = 0;

			// E.g. Range.End 500 queries characters 498-499 when the version is 10 or lower and
			// 499-500 otherwise; a section ending at or before position 1 queries 0-1.
			if (rngEnd > 1)
			{
				if (version <= 10)
				{
					rngSt = (rngEnd - 1);
					rngEnd -= 2;
				}
				else
				{
					rngSt = rngEnd;
					rngEnd = rngSt - 1;
				}
			}
			else
			{
				rngEnd = 0;
				rngSt = 1;
			}

			// The names are swapped here: startChar takes the lower offset, so the range runs
			// forward.
			object startChar = (object)rngEnd;
			object endChar = (object)rngSt;

			int results = 1;

			if (pageMode)
			{
				results = Convert.ToInt32(m_oDocHelper.GetWordDocument().Range(ref startChar, ref endChar).get_Information(Word.WdInformation.wdActiveEndAdjustedPageNumber));
			}
			else
			{
				results = Convert.ToInt32(m_oDocHelper.GetWordDocument().Range(ref startChar, ref endChar).get_Information(Word.WdInformation.wdActiveEndPageNumber));
			}

			return results;
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("PbWord.PageHandler.GetEndOfSection()", "Section: " + sect.Index.ToString(), pEx);
			return 1;
		}
	}

	/// <summary>
	/// Difference of physical page numbers, so a section sitting on a single page yields 0.
	/// </summary>
	private int CountPagesInSection(Word.Section pSection)
	{
		int endPage = GetEndOfSection(pSection, false);
		int startPage = GetStartOfSection(pSection, false);

		return endPage - startPage;
	}

	/// <summary>
	/// pSectionIndex is 1-based. Adds one PageInfo per page from pStart to pEnd; with
	/// pFirstInSection set, the first page reuses the previous section's last PageInfo, so it is
	/// linked to both sections but listed once. When pEnd is below pStart nothing is set, not even
	/// StartType or PageOffset.
	/// </summary>
	private void AddSection(int pSectionIndex, bool pFirstInSection, int pStart, int pEnd, Word.WdSectionStart pSectStart)
	{
		//Assumes sections are being added in order
		try
		{
			for (int i = pStart; i <= pEnd; i ++)
			{
				if (pFirstInSection && i == pStart)
				{
					//The prior section will add it
					PageInfo pi = ((SectionInfo)m_oSectHelpers[pSectionIndex - 2]).PageInfo;
					((SectionInfo)m_oSectHelpers[pSectionIndex - 1]).SetPage(pi);
					((SectionInfo)m_oSectHelpers[pSectionIndex - 1]).IsContinuation = true;
				}
				else
				{
					PageInfo pi = new PageInfo(i);
					
					((SectionInfo)m_oSectHelpers[pSectionIndex - 1]).SetPage(pi);

					m_oPageHelpers.Add(pi);
				}

				((SectionInfo)m_oSectHelpers[pSectionIndex - 1]).StartType = pSectStart;

				// PageOffset becomes the previous section's last page number, e.g. 4 when it ended
				// on page 4; BuildPageRange uses it for even and odd starts.
				if (pSectionIndex > 1)
				{
					((SectionInfo)m_oSectHelpers[pSectionIndex - 1]).PageOffset = ((SectionInfo)m_oSectHelpers[pSectionIndex - 2]).PageInfo.PageNumber;
				}
			}
		}
		catch (Exception pEx)
		{
			PushbuttonPub.log.Err("PbWord.PageHandler.AddSection()", null, pEx);
		}
	}
}
