// Stand-in for Microsoft Word (the Word 2002 / "10.0" interop, Microsoft.Office.Interop.Word): only the members the
// product's code calls. Word itself cannot run here; this does the host's part plainly.
//
// DOCUMENT FILE (what Documents.Open reads): plain text, UTF-8, one paragraph a line.
//   %Name=Value        a document property (not a paragraph). Built-in: Title, Subject, Author, Keywords, Comments,
//                      Category, Manager, Company; Protection=none|revisions|comments|forms|reading;
//                      Paper=Letter|Legal|Tabloid|Executive|A3|A4|A5; Orientation=portrait|landscape;
//                      any other name is a custom property.
//   # Text, ## Text... a heading paragraph (style "Heading 1", "Heading 2"...)
//   [TOC]              a table of contents: one "TOC n" paragraph per heading ("text<TAB>page") holding a
//                      PAGEREF field to a hidden bookmark "_TocN" on the heading, as Word builds it
//   ---                a page break
//   === [next|continuous|odd|even]   a section break; the word says how the next section starts (default next page)
//   in a paragraph:    {#name} sets bookmark "name" there; [text](http://...) is a link to an address,
//                      [text](#name) a link to bookmark "name" (the brackets are not part of the text)
// LAYOUT: as the printer stand-in (Mirilix.Stubs.PdfPrinter) draws pages: Courier 10 pt, a character 6 pt wide, lines
// 12 pt apart, first line 48 pt from the top, 36 pt left and bottom margin; a long paragraph wraps at the right margin.
// Adjusted page numbers are the page numbers (no restarted numbering).
// PRINTOUT(PrintToFile, OutputFileName) writes PostScript of the pages to print through the printer stand-in, on the
// paper of the section (as Word picks a printer form that fits) or else the printer's page size that was set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;
using Mirilix.Stubs;

namespace Microsoft.Office.Interop.Word
{
	public enum WdInformation
	{
		wdActiveEndAdjustedPageNumber = 1,
		wdActiveEndSectionNumber = 2,
		wdActiveEndPageNumber = 3,
		wdNumberOfPagesInDocument = 4,
		wdHorizontalPositionRelativeToPage = 5,
		wdVerticalPositionRelativeToPage = 6
	}

	public enum WdProtectionType
	{
		wdNoProtection = -1,
		wdAllowOnlyRevisions = 0,
		wdAllowOnlyComments = 1,
		wdAllowOnlyFormFields = 2,
		wdAllowOnlyReading = 3
	}

	public enum WdViewType
	{
		wdNormalView = 1,
		wdOutlineView = 2,
		wdPrintView = 3,
		wdPrintPreview = 4,
		wdMasterView = 5,
		wdWebView = 6
	}

	public enum WdSaveOptions
	{
		wdDoNotSaveChanges = 0,
		wdSaveChanges = -1,
		wdPromptToSaveChanges = -2
	}

	public enum WdAlertLevel
	{
		wdAlertsNone = 0,
		wdAlertsAll = -1,
		wdAlertsMessageBox = -2
	}

	public enum WdWordDialog
	{
		wdDialogFilePrintSetup = 97
	}

	public enum WdPrintOutPages
	{
		wdPrintAllPages = 0,
		wdPrintOddPagesOnly = 1,
		wdPrintEvenPagesOnly = 2
	}

	public enum WdPrintOutRange
	{
		wdPrintAllDocument = 0,
		wdPrintSelection = 1,
		wdPrintCurrentPage = 2,
		wdPrintFromTo = 3,
		wdPrintRangeOfPages = 4
	}

	public enum WdFieldType
	{
		wdFieldTOC = 13,
		wdFieldPageRef = 37,
		wdFieldHyperlink = 88
	}

	public enum WdCollapseDirection
	{
		wdCollapseEnd = 0,
		wdCollapseStart = 1
	}

	public enum WdBuiltInProperty
	{
		wdPropertyTitle = 1,
		wdPropertySubject = 2,
		wdPropertyAuthor = 3,
		wdPropertyKeywords = 4,
		wdPropertyComments = 5,
		wdPropertyPages = 14,
		wdPropertyCategory = 18,
		wdPropertyManager = 20,
		wdPropertyCompany = 21
	}

	public enum WdMeasurementUnits
	{
		wdInches = 0,
		wdCentimeters = 1,
		wdMillimeters = 2,
		wdPoints = 3,
		wdPicas = 4
	}

	public enum WdOrientation
	{
		wdOrientPortrait = 0,
		wdOrientLandscape = 1
	}

	public enum WdPaperSize
	{
		wdPaper11x17 = 1,
		wdPaperLetter = 2,
		wdPaperLegal = 4,
		wdPaperExecutive = 5,
		wdPaperA3 = 6,
		wdPaperA4 = 7,
		wdPaperA5 = 9,
		wdPaperTabloid = 23,
		wdPaperCustom = 41
	}

	public enum WdGutterStyle
	{
		wdGutterPosLeft = 0,
		wdGutterPosTop = 1,
		wdGutterPosRight = 2
	}

	public enum WdSectionStart
	{
		wdSectionContinuous = 0,
		wdSectionNewColumn = 1,
		wdSectionNewPage = 2,
		wdSectionEvenPage = 3,
		wdSectionOddPage = 4
	}

	public delegate void ApplicationEvents3_DocumentOpenEventHandler(Document Doc);
	public delegate void ApplicationEvents3_NewDocumentEventHandler(Document Doc);
	public delegate void ApplicationEvents3_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);

	public class _Application
	{
		private readonly Documents m_oDocuments;
		private readonly CommandBars m_oCommandBars = new CommandBars();

		internal _Application()
		{
			m_oDocuments = new Documents((Application)this);
			Options = new Options();
			Dialogs = new Dialogs((Application)this);
			ActivePrinter = "Generic Printer on LPT1:";
			Caption = "Microsoft Word";
			DisplayAlerts = WdAlertLevel.wdAlertsAll;
			ScreenUpdating = true;
			m_oCommandBars.Add("Menu Bar", MsoBarPosition.msoBarMenuBar, true, false).Visible = true;
			m_oCommandBars.Add("Standard", MsoBarPosition.msoBarTop, false, false).Visible = true;
			m_oCommandBars.Add("Formatting", MsoBarPosition.msoBarTop, false, false).Visible = true;
			foreach (string menu in new string[] { "&File", "&Edit", "&View", "&Insert", "F&ormat", "&Tools", "T&able", "&Window", "&Help" })
				m_oCommandBars["Menu Bar"].Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, false).Caption = menu;
		}

		public string Version
		{
			get { return "10.0"; }
		}

		public string Caption { get; set; }

		public bool Visible { get; set; }

		public bool ScreenUpdating { get; set; }

		public WdAlertLevel DisplayAlerts { get; set; }

		public Options Options { get; private set; }

		public string ActivePrinter { get; set; }

		public Dialogs Dialogs { get; private set; }

		public CommandBars CommandBars
		{
			get { return m_oCommandBars; }
		}

		public Documents Documents
		{
			get { return m_oDocuments; }
		}

		public Document ActiveDocument
		{
			get
			{
				if (m_oDocuments.Count == 0)
					throw new InvalidOperationException("This command is not available because no document is open.");
				return m_oDocuments.Active;
			}
		}

		public Selection Selection
		{
			get { return ActiveDocument.ActiveWindow.Selection; }
		}

		public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
		{
			foreach (Document doc in m_oDocuments)
				doc.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
		}
	}

	public class Application : _Application
	{
		public event ApplicationEvents3_DocumentOpenEventHandler DocumentOpen;
		public event ApplicationEvents3_NewDocumentEventHandler NewDocument;
		public event ApplicationEvents3_DocumentBeforeSaveEventHandler DocumentBeforeSave;

		internal void OnDocumentOpen(Document pDoc)
		{
			if (DocumentOpen != null)
				DocumentOpen(pDoc);
		}

		internal void OnNewDocument(Document pDoc)
		{
			if (NewDocument != null)
				NewDocument(pDoc);
		}

		internal bool OnDocumentBeforeSave(Document pDoc)
		{
			bool saveAsUI = false, cancel = false;
			if (DocumentBeforeSave != null)
				DocumentBeforeSave(pDoc, ref saveAsUI, ref cancel);
			return !cancel;
		}
	}

	/// <summary>Starting Word (new ApplicationClass()).</summary>
	public class ApplicationClass : Application
	{
	}

	public class Options
	{
		public WdMeasurementUnits MeasurementUnit { get; set; }

		public bool PrintBackground { get; set; }
	}

	public class Dialogs
	{
		private readonly Application m_oApp;

		internal Dialogs(Application pApp)
		{
			m_oApp = pApp;
		}

		public object this[WdWordDialog Index]
		{
			get { return new Dialog(m_oApp); }
		}
	}

	/// <summary>The File/Print Setup dialog, set and executed late-bound: Execute selects the printer.</summary>
	public class Dialog
	{
		private readonly Application m_oApp;

		internal Dialog(Application pApp)
		{
			m_oApp = pApp;
		}

		public string Printer { get; set; }

		public bool DoNotSetAsSysDefault { get; set; }

		public void Execute()
		{
			if (Printer != null)
				m_oApp.ActivePrinter = Printer;
		}
	}

	public class Documents : IEnumerable
	{
		private readonly Application m_oApp;
		private readonly ArrayList m_oDocs = new ArrayList();

		internal Documents(Application pApp)
		{
			m_oApp = pApp;
		}

		public int Count
		{
			get { return m_oDocs.Count; }
		}

		internal Document Active
		{
			get { return (Document)m_oDocs[m_oDocs.Count - 1]; }
		}

		public Document this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (Document d in m_oDocs)
						if (string.Compare(d.Name, (string)Index, true) == 0 || string.Compare(d.FullName, (string)Index, true) == 0)
							return d;
					throw new ArgumentException("Bad document name: " + Index);
				}
				return (Document)m_oDocs[Convert.ToInt32(Index) - 1];
			}
		}

		/// <summary>Word 2002 form.</summary>
		public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
			ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
			ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
			ref object DocumentDirection, ref object NoEncodingDialog)
		{
			string file = Path.GetFullPath((string)FileName);
			foreach (Document d in m_oDocs)
			{
				if (d.FullName == file)
				{
					m_oDocs.Remove(d);
					m_oDocs.Add(d);
					return d;
				}
			}
			Document doc = new Document(m_oApp, file);
			m_oDocs.Add(doc);
			m_oApp.OnDocumentOpen(doc);
			return doc;
		}

		/// <summary>Word 2000 form.</summary>
		public Document Open2000(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
			ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
			ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible)
		{
			object missing = Missing.Value;
			return Open(ref FileName, ref ConfirmConversions, ref ReadOnly, ref AddToRecentFiles, ref PasswordDocument, ref PasswordTemplate,
				ref Revert, ref WritePasswordDocument, ref WritePasswordTemplate, ref Format, ref Encoding, ref Visible,
				ref missing, ref missing, ref missing);
		}

		/// <summary>A new empty document.</summary>
		public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
		{
			Document doc = new Document(m_oApp, null);
			m_oDocs.Add(doc);
			m_oApp.OnNewDocument(doc);
			return doc;
		}

		internal void Remove(Document pDoc)
		{
			m_oDocs.Remove(pDoc);
		}

		public IEnumerator GetEnumerator()
		{
			return ((ArrayList)m_oDocs.Clone()).GetEnumerator();
		}
	}

	public class _Document
	{
		// layout of the printer stand-in's pages (points)
		internal const double TOP = PdfPrinter.Top, LINE = PdfPrinter.Line, LEFT = PdfPrinter.Left, BOTTOM = 36, CHAR = PdfPrinter.CharWidth, FONT = PdfPrinter.FontSize;

		internal class Para
		{
			public string Text = "";
			public string Style = "Normal";
			public char End = '\r';                  // '\f' for a page or section break
			public WdSectionStart NextStart;           // a section break: how the next section starts
			public int Start;
			public int TocLevel;                       // a TOC paragraph: its level, its target heading
			public Para TocTarget;
			public ArrayList Marks = new ArrayList();  // bookmarks and links in the paragraph: object[] { kind, name, offset, length, text }
			public int Length { get { return Text.Length + 1; } }
			public bool IsSectionBreak { get { return End == '\f' && Style == "Section Break"; } }
		}

		internal class Line
		{
			public int Start, End, Page, Row;
			public bool Printed;
		}

		private readonly Application m_oApp;
		private readonly string m_sFullName;
		private readonly List<Para> m_oParas = new List<Para>();
		private readonly List<PageData> m_oSections = new List<PageData>();
		private readonly DocumentProperties m_oBuiltIn = new DocumentProperties();
		private readonly DocumentProperties m_oCustom = new DocumentProperties();
		private readonly Window m_oWindow;
		private List<Line> m_oLines;
		private int m_nPages;
		private bool m_bHasToc;
		private bool m_bShowHidden;

		private static int s_nUntitled;

		internal _Document(Application pApp, string pFile)
		{
			m_oApp = pApp;
			m_oWindow = new Window(this);
			ProtectionType = WdProtectionType.wdNoProtection;
			string[] lines = pFile == null ? new string[0] : File.ReadAllLines(pFile, Encoding.UTF8);
			m_sFullName = pFile != null ? pFile : "Document" + (++s_nUntitled);
			Parse(lines);
		}

		#region Reading the document file

		private void Parse(string[] pLines)
		{
			Dictionary<string, string> props = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			List<string[]> docProps = new List<string[]>();
			WdSectionStart nextStart = WdSectionStart.wdSectionNewPage;
			m_oSections.Add(new PageData(WdSectionStart.wdSectionNewPage));
			foreach (string raw in pLines)
			{
				string line = raw;
				string name, value;
				if (PropertyLines.TryParse(line, out name, out value))
				{
					if (name == "Protection" || name == "Paper" || name == "Orientation")
						props[name] = value;
					else
						docProps.Add(new string[] { name, value });
					continue;
				}
				Para p = new Para();
				if (line.Trim() == "---")
				{
					p.End = '\f';
					p.Style = "Page Break";
				}
				else if (line.StartsWith("==="))
				{
					string kind = line.Substring(3).Trim().ToLowerInvariant();
					p.End = '\f';
					p.Style = "Section Break";
					p.NextStart = kind == "continuous" ? WdSectionStart.wdSectionContinuous
						: kind == "odd" ? WdSectionStart.wdSectionOddPage
						: kind == "even" ? WdSectionStart.wdSectionEvenPage : WdSectionStart.wdSectionNewPage;
					m_oSections.Add(new PageData(p.NextStart));
				}
				else if (line.Trim() == "[TOC]")
				{
					m_bHasToc = true;
					p.Style = "TOC";
				}
				else
				{
					Match head = Regex.Match(line, @"^(#{1,9})\s+(.*)$");
					if (head.Success)
					{
						p.Style = "Heading " + head.Groups[1].Value.Length;
						line = head.Groups[2].Value;
					}
					ParseMarks(p, line);
				}
				m_oParas.Add(p);
			}
			if (m_oParas.Count == 0)
				m_oParas.Add(new Para());

			// the table of contents: one paragraph per heading, each with a PAGEREF to a hidden bookmark on the heading
			if (m_bHasToc)
			{
				int toc = m_oParas.FindIndex(x => x.Style == "TOC");
				m_oParas.RemoveAt(toc);
				List<Para> entries = new List<Para>();
				int n = 0;
				foreach (Para h in m_oParas)
				{
					if (!h.Style.StartsWith("Heading "))
						continue;
					string name = "_Toc" + (++n);
					h.Marks.Add(new object[] { "bookmark", name, 0, h.Text.Length, null });
					Para e = new Para();
					e.TocLevel = int.Parse(h.Style.Substring(8));
					e.Style = "TOC " + e.TocLevel;
					e.TocTarget = h;
					e.Text = h.Text + "\t0";
					e.Marks.Add(new object[] { "pageref", name, h.Text.Length + 1, 1, null });
					entries.Add(e);
				}
				m_oParas.InsertRange(toc, entries);
				Relayout();
				foreach (Para e in entries)
				{
					string page = PageOf(e.TocTarget.Start).ToString();
					e.Text = e.TocTarget.Text + "\t" + page;
					((object[])e.Marks[0])[3] = page.Length;
				}
			}
			Relayout();

			string paper;
			if (props.TryGetValue("Paper", out paper))
				PageSetup.PaperSize = (WdPaperSize)Enum.Parse(typeof(WdPaperSize), "wdPaper" + paper, true);
			string orient;
			if (props.TryGetValue("Orientation", out orient) && orient.ToLowerInvariant() == "landscape")
				PageSetup.Orientation = WdOrientation.wdOrientLandscape;
			string prot;
			if (props.TryGetValue("Protection", out prot))
			{
				switch (prot.ToLowerInvariant())
				{
					case "revisions": ProtectionType = WdProtectionType.wdAllowOnlyRevisions; break;
					case "comments": ProtectionType = WdProtectionType.wdAllowOnlyComments; break;
					case "forms": ProtectionType = WdProtectionType.wdAllowOnlyFormFields; break;
					case "reading": ProtectionType = WdProtectionType.wdAllowOnlyReading; break;
				}
			}

			PropertyLines.Fill(m_oBuiltIn, m_oCustom, docProps);
			m_oBuiltIn.Add((int)WdBuiltInProperty.wdPropertyPages, "Number of pages", 0);
		}

		// {#name} and [text](target) in a paragraph's line
		private static void ParseMarks(Para p, string pLine)
		{
			StringBuilder text = new StringBuilder();
			int i = 0;
			Regex mark = new Regex(@"\{#([^}\s]+)\}|\[([^\]]*)\]\(([^)\s]+)\)");
			foreach (Match m in mark.Matches(pLine))
			{
				text.Append(pLine, i, m.Index - i);
				if (m.Groups[1].Success)
				{
					p.Marks.Add(new object[] { "bookmark", m.Groups[1].Value, text.Length, 0, null });
				}
				else
				{
					p.Marks.Add(new object[] { "link", m.Groups[3].Value, text.Length, m.Groups[2].Value.Length, m.Groups[2].Value });
					text.Append(m.Groups[2].Value);
				}
				i = m.Index + m.Length;
			}
			text.Append(pLine.Substring(i));
			p.Text = text.ToString();
		}

		#endregion

		#region Layout

		internal string Content
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (Para p in m_oParas)
					sb.Append(p.Text).Append(p.End);
				return sb.ToString();
			}
		}

		// the paragraphs, with their Start as the layout sets it
		internal IList<Para> Paras
		{
			get
			{
				List<Line> lines = Lines;
				return m_oParas;
			}
		}

		internal void Relayout()
		{
			m_oLines = null;
		}

		// lays the paragraphs out on pages as the printer stand-in draws them
		private List<Line> Lines
		{
			get
			{
				if (m_oLines != null)
					return m_oLines;

				List<Line> lines = new List<Line>();
				int pos = 0, page = 1, row = 0, section = 0;
				foreach (Para p in m_oParas)
				{
					p.Start = pos;
					PageData setup = m_oSections[section];
					int perLine = Math.Max(1, (int)((setup.Width - 2 * LEFT) / CHAR));
					int perPage = Math.Max(1, (int)((setup.Height - TOP - BOTTOM) / LINE) + 1);
					if (p.End == '\f')
					{
						lines.Add(new Line { Start = pos, End = pos + 1, Page = page, Row = row });
						pos += 1;
						if (p.IsSectionBreak)
						{
							section++;
							if (p.NextStart == WdSectionStart.wdSectionContinuous || p.NextStart == WdSectionStart.wdSectionNewColumn)
								continue;
							page++;
							if ((p.NextStart == WdSectionStart.wdSectionOddPage && page % 2 == 0)
								|| (p.NextStart == WdSectionStart.wdSectionEvenPage && page % 2 == 1))
								page++;
						}
						else
							page++;
						row = 0;
						continue;
					}
					int offset = 0;
					do
					{
						if (row >= perPage)
						{
							page++;
							row = 0;
						}
						int len = Math.Min(perLine, p.Text.Length - offset);
						bool last = offset + len >= p.Text.Length;
						lines.Add(new Line { Start = pos + offset, End = pos + offset + len + (last ? 1 : 0), Page = page, Row = row, Printed = true });
						offset += len;
						row++;
					} while (offset < p.Text.Length);
					pos += p.Length;
				}
				m_nPages = page;
				m_oLines = lines;
				return lines;
			}
		}

		internal int PageCount
		{
			get { return Lines.Count > 0 ? m_nPages : 0; }
		}

		private Line LineAt(int pPos)
		{
			List<Line> lines = Lines;
			foreach (Line l in lines)
				if (pPos >= l.Start && pPos < l.End)
					return l;
			return lines[lines.Count - 1];
		}

		internal int PageOf(int pPos)
		{
			return LineAt(pPos).Page;
		}

		internal int SectionOf(int pPos)
		{
			int section = 1;
			foreach (Para p in Paras)
			{
				if (p.Start + p.Length > pPos)
					break;
				if (p.IsSectionBreak)
					section++;
			}
			return Math.Min(section, m_oSections.Count);
		}

		// the Information Word gives on a range: page and section of its end; the place of its start, or for the selection of
		// its active end (the end)
		internal object Information(int pStart, int pEnd, WdInformation pType, bool pSelection)
		{
			int pos = Math.Max(pStart, pEnd > pStart ? pEnd - 1 : pEnd);
			Line line = LineAt(pos);
			int at = pSelection ? pEnd : pStart;
			Line atLine = LineAt(at);
			switch (pType)
			{
				case WdInformation.wdActiveEndAdjustedPageNumber:
				case WdInformation.wdActiveEndPageNumber:
					return line.Page;
				case WdInformation.wdActiveEndSectionNumber:
					return SectionOf(pos);
				case WdInformation.wdNumberOfPagesInDocument:
					return PageCount;
				case WdInformation.wdHorizontalPositionRelativeToPage:
					return (float)(LEFT + Math.Max(0, at - atLine.Start) * CHAR);
				case WdInformation.wdVerticalPositionRelativeToPage:
					return (float)(TOP - FONT + atLine.Row * LINE);
			}
			return -1;
		}

		// the range of section n (1-based): up to and with its section break
		internal void SectionRange(int pIndex, out int pStart, out int pEnd)
		{
			int section = 1;
			pStart = 0;
			pEnd = 0;
			foreach (Para p in Paras)
			{
				if (section == pIndex)
					pEnd = p.Start + p.Length;
				if (p.IsSectionBreak)
				{
					section++;
					if (section == pIndex)
						pStart = p.Start + p.Length;
				}
			}
		}

		internal PageData SectionSetup(int pIndex)
		{
			return m_oSections[pIndex - 1];
		}

		internal int SectionCount
		{
			get { return m_oSections.Count; }
		}

		// the text lines printed on page n
		internal string[] PageText(int pPage)
		{
			List<string> text = new List<string>();
			string content = Content;
			foreach (Line l in Lines)
				if (l.Page == pPage && l.Printed)
					text.Add(content.Substring(l.Start, l.End - l.Start).TrimEnd('\r').Replace('\t', ' '));
			return text.ToArray();
		}

		#endregion

		#region Members the product calls

		public string FullName
		{
			get { return m_sFullName; }
		}

		public string Name
		{
			get { return Path.GetFileName(m_sFullName); }
		}

		public Application Application
		{
			get { return m_oApp; }
		}

		public Window ActiveWindow
		{
			get { return m_oWindow; }
		}

		public WdProtectionType ProtectionType { get; private set; }

		public Sections Sections
		{
			get { return new Sections(this); }
		}

		public PageSetup PageSetup
		{
			get { return new PageSetup(this, m_oSections); }
		}

		public Bookmarks Bookmarks
		{
			get { return new Bookmarks(this); }
		}

		internal bool ShowHiddenBookmarks
		{
			get { return m_bShowHidden; }
			set { m_bShowHidden = value; }
		}

		public TablesOfContents TablesOfContents
		{
			get { return new TablesOfContents(this, m_bHasToc); }
		}

		public Hyperlinks Hyperlinks
		{
			get { return new Hyperlinks(this); }
		}

		public Shapes Shapes
		{
			get { return new Shapes(); }
		}

		public Paragraphs Paragraphs
		{
			get { return new Paragraphs(this, 0, int.MaxValue); }
		}

		public object BuiltInDocumentProperties
		{
			get
			{
				m_oBuiltIn[WdBuiltInProperty.wdPropertyPages].Value = PageCount;
				return m_oBuiltIn;
			}
		}

		public object CustomDocumentProperties
		{
			get { return m_oCustom; }
		}

		public Range Range(ref object Start, ref object End)
		{
			int len = Content.Length;
			int s = Start is int ? (int)Start : 0;
			int e = End is int ? (int)End : len;
			return new Range(this, Math.Max(0, Math.Min(s, len)), Math.Max(0, Math.Min(e, len)));
		}

		public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
		{
			m_oApp.Documents.Remove((Document)this);
		}

		/// <summary>Saving: Word asks its DocumentBeforeSave handlers; the content is never edited here, so nothing is written.</summary>
		public void Save()
		{
			m_oApp.OnDocumentBeforeSave((Document)this);
		}

		/// <summary>Word 2002 form. Range/Pages pick the pages ("3", "1-4", "p1s1-p3s2", comma separated).</summary>
		public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From,
			ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile,
			ref object Collate, ref object ActivePrinterMacGX, ref object ManualDuplexPrint, ref object PrintZoomColumn,
			ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight)
		{
			List<int> pages = new List<int>();
			WdPrintOutRange range = Range is WdPrintOutRange ? (WdPrintOutRange)Range : WdPrintOutRange.wdPrintAllDocument;
			if (range == WdPrintOutRange.wdPrintRangeOfPages)
				pages = ParsePages(Pages as string);
			else if (range == WdPrintOutRange.wdPrintFromTo)
				for (int p = Convert.ToInt32(From); p <= Convert.ToInt32(To) && p <= PageCount; p++)
					pages.Add(p);
			else if (range == WdPrintOutRange.wdPrintCurrentPage)
				pages.Add((int)ActiveWindow.Selection.get_Information(WdInformation.wdActiveEndPageNumber));
			else
				for (int p = 1; p <= PageCount; p++)
					pages.Add(p);
			if (PageType is WdPrintOutPages && (WdPrintOutPages)PageType != WdPrintOutPages.wdPrintAllPages)
			{
				int drop = (WdPrintOutPages)PageType == WdPrintOutPages.wdPrintOddPagesOnly ? 0 : 1;
				pages.RemoveAll(p => p % 2 == drop);
			}

			if (!(PrintToFile is bool && (bool)PrintToFile) || !(OutputFileName is string) || pages.Count == 0)
				return;

			// the paper: the zoom paper if given (twips), else a printer form that fits the section, else the size set
			if (PrintZoomPaperWidth is double || PrintZoomPaperWidth is int)
			{
				PdfPrinter.SetPageSize(Convert.ToDouble(PrintZoomPaperWidth) / 20, Convert.ToDouble(PrintZoomPaperHeight) / 20, 0, 600, PdfPrinter.GetColor());
			}
			else
			{
				PageData setup = m_oSections[SectionOfPage(pages[0]) - 1];
				foreach (string[] form in PdfPrinter.GetForms())
				{
					double w = double.Parse(form[1], CultureInfo.InvariantCulture), h = double.Parse(form[2], CultureInfo.InvariantCulture);
					if ((Math.Abs(w - setup.Width) < 2 && Math.Abs(h - setup.Height) < 2) || (Math.Abs(h - setup.Width) < 2 && Math.Abs(w - setup.Height) < 2))
					{
						PdfPrinter.SetPageSize(setup.Width, setup.Height, setup.Orientation == WdOrientation.wdOrientLandscape ? 2 : 1, 600, PdfPrinter.GetColor());
						break;
					}
				}
			}
			List<string[]> text = new List<string[]>();
			foreach (int p in pages)
				text.Add(PageText(p));
			PdfPrinter.WritePostScript((string)OutputFileName, text);
		}

		/// <summary>Word 2000 form.</summary>
		public void PrintOut2000(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From,
			ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile,
			ref object Collate, ref object ActivePrinterMacGX, ref object ManualDuplexPrint, ref object PrintZoomColumn,
			ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight)
		{
			PrintOut(ref Background, ref Append, ref Range, ref OutputFileName, ref From, ref To, ref Item, ref Copies, ref Pages,
				ref PageType, ref PrintToFile, ref Collate, ref ActivePrinterMacGX, ref ManualDuplexPrint, ref PrintZoomColumn,
				ref PrintZoomRow, ref PrintZoomPaperWidth, ref PrintZoomPaperHeight);
		}

		private int SectionOfPage(int pPage)
		{
			foreach (Line l in Lines)
				if (l.Page == pPage)
					return SectionOf(l.Start);
			return 1;
		}

		// "3", "1-4", "p2s1", "p1s1-p3s2": page numbers (the "sN" only names the section the page is in)
		private List<int> ParsePages(string pPages)
		{
			List<int> pages = new List<int>();
			foreach (string item in (pPages ?? "").Split(','))
			{
				string[] ends = item.Trim().ToLowerInvariant().Split('-');
				int first = PageNumber(ends[0]), last = PageNumber(ends[ends.Length - 1]);
				for (int p = Math.Max(1, first); p <= last && p <= PageCount; p++)
					if (!pages.Contains(p))
						pages.Add(p);
			}
			return pages;
		}

		private static int PageNumber(string pEnd)
		{
			Match m = Regex.Match(pEnd.Trim(), @"^p?(\d+)(s\d+)?$");
			return m.Success ? int.Parse(m.Groups[1].Value) : 0;
		}

		#endregion
	}

	public class Document : _Document
	{
		internal Document(Application pApp, string pFile)
			: base(pApp, pFile)
		{
		}
	}

	public class Window
	{
		internal Window(_Document pDoc)
		{
			View = new View();
			Selection = new Selection(pDoc);
		}

		public View View { get; private set; }

		public Selection Selection { get; internal set; }
	}

	public class View
	{
		public WdViewType Type { get; set; } = WdViewType.wdPrintView;
	}

	public class Range
	{
		internal readonly _Document m_oDoc;
		private readonly string m_sText;

		internal Range(_Document pDoc, int pStart, int pEnd)
		{
			m_oDoc = pDoc;
			Start = pStart;
			End = pEnd;
		}

		// a range that only holds a text (a field's code)
		internal Range(_Document pDoc, string pText)
			: this(pDoc, 0, 0)
		{
			m_sText = pText;
		}

		public int Start { get; set; }

		public int End { get; set; }

		public string Text
		{
			get { return m_sText ?? m_oDoc.Content.Substring(Start, Math.Max(0, End - Start)); }
		}

		public Font Font
		{
			get { return new Font(); }
		}

		public InlineShapes InlineShapes
		{
			get { return new InlineShapes(); }
		}

		public Paragraphs Paragraphs
		{
			get { return new Paragraphs(m_oDoc, Start, End); }
		}

		public Fields Fields
		{
			get { return new Fields(m_oDoc, Start, End); }
		}

		public object get_Information(WdInformation Type)
		{
			return m_oDoc.Information(Start, End, Type, this is Selection);
		}

		public void Select()
		{
			m_oDoc.ActiveWindow.Selection = new Selection(m_oDoc) { Start = Start, End = End };
		}

		public void Collapse(ref object Direction)
		{
			if (Direction is WdCollapseDirection && (WdCollapseDirection)Direction == WdCollapseDirection.wdCollapseEnd)
				Start = End;
			else
				End = Start;
		}
	}

	public class Selection : Range
	{
		internal Selection(_Document pDoc)
			: base(pDoc, 0, 0)
		{
		}
	}

	public class Font
	{
		public float Size
		{
			get { return (float)_Document.FONT; }
		}
	}

	public class Sections : IEnumerable
	{
		private readonly _Document m_oDoc;

		internal Sections(_Document pDoc)
		{
			m_oDoc = pDoc;
		}

		public int Count
		{
			get { return m_oDoc.SectionCount; }
		}

		public Section this[int Index]
		{
			get
			{
				if (Index < 1 || Index > Count)
					throw new ArgumentOutOfRangeException("Index", "The requested member of the collection does not exist.");
				return new Section(m_oDoc, Index);
			}
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 1; i <= Count; i++)
				yield return this[i];
		}
	}

	public class Section
	{
		private readonly _Document m_oDoc;

		internal Section(_Document pDoc, int pIndex)
		{
			m_oDoc = pDoc;
			Index = pIndex;
		}

		public int Index { get; private set; }

		public object Application
		{
			get { return m_oDoc.Application; }
		}

		public Range Range
		{
			get
			{
				int s, e;
				m_oDoc.SectionRange(Index, out s, out e);
				return new Range(m_oDoc, s, e);
			}
		}

		public PageSetup PageSetup
		{
			get { return new PageSetup(m_oDoc, new List<PageData> { m_oDoc.SectionSetup(Index) }); }
		}
	}

	// the page setup of one section
	internal class PageData
	{
		public double Width = 612, Height = 792, Left = 90, Right = 90, Top = 72, Bottom = 72, Gutter = 0;
		public WdOrientation Orientation = WdOrientation.wdOrientPortrait;
		public WdPaperSize Paper = WdPaperSize.wdPaperLetter;
		public WdGutterStyle GutterPos = WdGutterStyle.wdGutterPosLeft;
		public WdSectionStart Start;

		public PageData(WdSectionStart pStart)
		{
			Start = pStart;
		}
	}

	/// <summary>The page setup of a section, or of the whole document (read from the first section, set on all).</summary>
	public class PageSetup
	{
		// portrait sizes of Word's papers, points
		private static readonly Dictionary<WdPaperSize, double[]> PAPERS = new Dictionary<WdPaperSize, double[]>
		{
			{ WdPaperSize.wdPaperLetter, new double[] { 612, 792 } },
			{ WdPaperSize.wdPaperLegal, new double[] { 612, 1008 } },
			{ WdPaperSize.wdPaperExecutive, new double[] { 522, 756 } },
			{ WdPaperSize.wdPaperTabloid, new double[] { 792, 1224 } },
			{ WdPaperSize.wdPaper11x17, new double[] { 792, 1224 } },
			{ WdPaperSize.wdPaperA3, new double[] { 841.9, 1190.55 } },
			{ WdPaperSize.wdPaperA4, new double[] { 595.3, 841.9 } },
			{ WdPaperSize.wdPaperA5, new double[] { 419.55, 595.3 } }
		};

		private readonly _Document m_oDoc;
		private readonly List<PageData> m_oData;

		internal PageSetup(_Document pDoc, List<PageData> pData)
		{
			m_oDoc = pDoc;
			m_oData = pData;
		}

		private PageData First
		{
			get { return m_oData[0]; }
		}

		private void Set(Action<PageData> pSet)
		{
			foreach (PageData d in m_oData)
				pSet(d);
			m_oDoc.Relayout();
		}

		public float PageWidth
		{
			get { return (float)First.Width; }
			set { Set(d => { d.Width = value; d.Paper = PaperOf(d.Width, d.Height); }); }
		}

		public float PageHeight
		{
			get { return (float)First.Height; }
			set { Set(d => { d.Height = value; d.Paper = PaperOf(d.Width, d.Height); }); }
		}

		public WdPaperSize PaperSize
		{
			get { return First.Paper; }
			set
			{
				Set(d =>
				{
					d.Paper = value;
					double[] size;
					if (PAPERS.TryGetValue(value, out size))
					{
						bool landscape = d.Orientation == WdOrientation.wdOrientLandscape;
						d.Width = landscape ? size[1] : size[0];
						d.Height = landscape ? size[0] : size[1];
					}
				});
			}
		}

		public WdOrientation Orientation
		{
			get { return First.Orientation; }
			set
			{
				Set(d =>
				{
					if (d.Orientation != value)
					{
						double w = d.Width;
						d.Width = d.Height;
						d.Height = w;
						d.Orientation = value;
					}
				});
			}
		}

		public float LeftMargin
		{
			get { return (float)First.Left; }
			set { Set(d => d.Left = value); }
		}

		public float RightMargin
		{
			get { return (float)First.Right; }
			set { Set(d => d.Right = value); }
		}

		public float TopMargin
		{
			get { return (float)First.Top; }
			set { Set(d => d.Top = value); }
		}

		public float BottomMargin
		{
			get { return (float)First.Bottom; }
			set { Set(d => d.Bottom = value); }
		}

		public float Gutter
		{
			get { return (float)First.Gutter; }
			set { Set(d => d.Gutter = value); }
		}

		public WdGutterStyle GutterPos
		{
			get { return First.GutterPos; }
			set { Set(d => d.GutterPos = value); }
		}

		public WdSectionStart SectionStart
		{
			get { return First.Start; }
			set { Set(d => d.Start = value); }
		}

		private static WdPaperSize PaperOf(double pWidth, double pHeight)
		{
			foreach (KeyValuePair<WdPaperSize, double[]> p in PAPERS)
				if ((Math.Abs(p.Value[0] - pWidth) < 1 && Math.Abs(p.Value[1] - pHeight) < 1) || (Math.Abs(p.Value[1] - pWidth) < 1 && Math.Abs(p.Value[0] - pHeight) < 1))
					return p.Key;
			return WdPaperSize.wdPaperCustom;
		}
	}

	public class Bookmarks : IEnumerable
	{
		private readonly _Document m_oDoc;

		internal Bookmarks(_Document pDoc)
		{
			m_oDoc = pDoc;
		}

		/// <summary>Whether the hidden bookmarks (names starting with "_", e.g. the TOC's) are listed.</summary>
		public bool ShowHidden
		{
			get { return m_oDoc.ShowHiddenBookmarks; }
			set { m_oDoc.ShowHiddenBookmarks = value; }
		}

		public int Count
		{
			get { int n = 0; foreach (object b in this) n++; return n; }
		}

		public IEnumerator GetEnumerator()
		{
			List<Bookmark> list = new List<Bookmark>();
			foreach (_Document.Para p in m_oDoc.Paras)
				foreach (object[] m in p.Marks)
					if ((string)m[0] == "bookmark" && (ShowHidden || !((string)m[1]).StartsWith("_")))
						list.Add(new Bookmark((string)m[1], new Range(m_oDoc, p.Start + (int)m[2], p.Start + (int)m[2] + (int)m[3])));
			return list.GetEnumerator();
		}
	}

	public class Bookmark
	{
		internal Bookmark(string pName, Range pRange)
		{
			Name = pName;
			Range = pRange;
		}

		public string Name { get; private set; }

		public Range Range { get; private set; }
	}

	public class Hyperlinks : IEnumerable
	{
		private readonly _Document m_oDoc;

		internal Hyperlinks(_Document pDoc)
		{
			m_oDoc = pDoc;
		}

		public int Count
		{
			get { int n = 0; foreach (object h in this) n++; return n; }
		}

		public IEnumerator GetEnumerator()
		{
			List<Hyperlink> list = new List<Hyperlink>();
			foreach (_Document.Para p in m_oDoc.Paras)
			{
				foreach (object[] m in p.Marks)
				{
					if ((string)m[0] != "link")
						continue;
					string target = (string)m[1];
					list.Add(new Hyperlink(new Range(m_oDoc, p.Start + (int)m[2], p.Start + (int)m[2] + (int)m[3]),
						target.StartsWith("#") ? null : target, target.StartsWith("#") ? target.Substring(1) : null, (string)m[4]));
				}
			}
			return list.GetEnumerator();
		}
	}

	public class Hyperlink
	{
		internal Hyperlink(Range pRange, string pAddress, string pSubAddress, string pText)
		{
			Range = pRange;
			Address = pAddress;
			SubAddress = pSubAddress;
			TextToDisplay = pText;
		}

		public string Address { get; private set; }

		public string SubAddress { get; private set; }

		public string TextToDisplay { get; private set; }

		public MsoHyperlinkType Type
		{
			get { return MsoHyperlinkType.msoHyperlinkRange; }
		}

		public Range Range { get; private set; }

		public Shape Shape
		{
			get { return null; }
		}
	}

	public class TablesOfContents : IEnumerable
	{
		private readonly _Document m_oDoc;
		private readonly bool m_bHasToc;

		internal TablesOfContents(_Document pDoc, bool pHasToc)
		{
			m_oDoc = pDoc;
			m_bHasToc = pHasToc;
		}

		public int Count
		{
			get { return m_bHasToc ? 1 : 0; }
		}

		public IEnumerator GetEnumerator()
		{
			List<TableOfContents> list = new List<TableOfContents>();
			if (m_bHasToc)
			{
				int start = -1, end = 0;
				foreach (_Document.Para p in m_oDoc.Paras)
				{
					if (p.TocTarget == null)
						continue;
					if (start < 0)
						start = p.Start;
					end = p.Start + p.Length;
				}
				list.Add(new TableOfContents(new Range(m_oDoc, Math.Max(0, start), end)));
			}
			return list.GetEnumerator();
		}
	}

	public class TableOfContents
	{
		internal TableOfContents(Range pRange)
		{
			Range = pRange;
		}

		public Range Range { get; private set; }
	}

	public class Paragraphs : IEnumerable
	{
		private readonly _Document m_oDoc;
		private readonly int m_nStart, m_nEnd;

		internal Paragraphs(_Document pDoc, int pStart, int pEnd)
		{
			m_oDoc = pDoc;
			m_nStart = pStart;
			m_nEnd = pEnd;
		}

		public IEnumerator GetEnumerator()
		{
			List<Paragraph> list = new List<Paragraph>();
			foreach (_Document.Para p in m_oDoc.Paras)
				if (p.Start + p.Length > m_nStart && p.Start < m_nEnd)
					list.Add(new Paragraph(m_oDoc, p));
			return list.GetEnumerator();
		}
	}

	public class Paragraph
	{
		private readonly _Document m_oDoc;
		private readonly _Document.Para m_oPara;

		internal Paragraph(_Document pDoc, _Document.Para pPara)
		{
			m_oDoc = pDoc;
			m_oPara = pPara;
		}

		public object Style
		{
			get { return new Style(m_oPara.Style); }
		}

		public Range Range
		{
			get { return new Range(m_oDoc, m_oPara.Start, m_oPara.Start + m_oPara.Length); }
		}
	}

	public class Style
	{
		internal Style(string pName)
		{
			NameLocal = pName;
		}

		public string NameLocal { get; private set; }
	}

	public class Fields : IEnumerable
	{
		private readonly _Document m_oDoc;
		private readonly int m_nStart, m_nEnd;

		internal Fields(_Document pDoc, int pStart, int pEnd)
		{
			m_oDoc = pDoc;
			m_nStart = pStart;
			m_nEnd = pEnd;
		}

		public IEnumerator GetEnumerator()
		{
			List<Field> list = new List<Field>();
			foreach (_Document.Para p in m_oDoc.Paras)
				foreach (object[] m in p.Marks)
					if ((string)m[0] == "pageref" && p.Start + (int)m[2] >= m_nStart && p.Start + (int)m[2] < m_nEnd)
						list.Add(new Field(WdFieldType.wdFieldPageRef, new Range(m_oDoc, " PAGEREF " + m[1] + " \\h ")));
			return list.GetEnumerator();
		}
	}

	public class Field
	{
		internal Field(WdFieldType pType, Range pCode)
		{
			Type = pType;
			Code = pCode;
		}

		public WdFieldType Type { get; private set; }

		public Range Code { get; private set; }
	}

	/// <summary>Drawing shapes: the document files hold none.</summary>
	public class Shapes
	{
		public ShapeRange Range(ref object Index)
		{
			throw new ArgumentException("The item with the specified name wasn't found: " + Index);
		}
	}

	public class Shape
	{
		public string Name { get; set; }

		public float Width { get; set; }

		public float Height { get; set; }
	}

	public class ShapeRange
	{
		public float Left { get; set; }

		public float Top { get; set; }
	}

	public class InlineShapes
	{
		public InlineShape this[int Index]
		{
			get { throw new ArgumentOutOfRangeException("Index", "The requested member of the collection does not exist."); }
		}
	}

	public class InlineShape
	{
		public float Width { get; set; }

		public float Height { get; set; }
	}
}
