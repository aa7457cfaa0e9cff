// Stand-in for Microsoft Excel (the Excel 2002 / "10.0" interop, Microsoft.Office.Interop.Excel): only the members the
// product's code calls. Excel itself cannot run here; this does the host's part plainly: its menu bars
// ("Worksheet Menu Bar", "Chart Menu Bar"), workbooks read from plain text files, the sheets' page setup, and printing.
//
// WORKBOOK FILE (what Workbooks.Open reads): plain text, UTF-8.
//   before the first sheet:
//   %ActiveSheet=Name        the active sheet (default: the first)
//   %SelectedSheets=A,B      the sheets selected (grouped) in the workbook's window (default: the active sheet)
//   %Name:NAME=RefersTo      a defined name of the workbook (Save writes them back)
//   %Name=Value              a property: Title, Subject, Author, Keywords, Comments, Category, Manager, Company are
//                            built-in, any other name is a custom property
//   [Sheet name]             starts a worksheet
//   in a sheet:
//   %Selection=B2:C4         the cells selected on the sheet (default A1)
//   %PaperSize=9, %Orientation=2, %TopMargin=36 ...  a PageSetup property of the sheet (numbers as in Excel)
//   other lines              a row of cells, separated by TABs
// PRINTOUT(..., PrToFileName) of a sheet or range writes PostScript through the printer stand-in
// (Mirilix.Stubs.PdfPrinter): the printer's page size turned the way PageSetup.Orientation says, one text line per row
// (cells padded to the column's width, " | " between them if PrintGridlines), as many rows a page as fit between the
// top and bottom margins (at least 48 pt above, the printer's first line, and 24 pt below) at 12 pt a row. Zoom and
// fit-to-pages are kept but don't change the print.
// ACTIVEPRINTER: "Generic Printer on Ne01:" and the PDF printer "Mirilix PDF on Ne02:"; any other name fails as in Excel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Core;
using Mirilix.Stubs;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlPaperSize
	{
		xlPaperLetter = 1, xlPaperLetterSmall = 2, xlPaperTabloid = 3, xlPaperLedger = 4, xlPaperLegal = 5,
		xlPaperStatement = 6, xlPaperExecutive = 7, xlPaperA3 = 8, xlPaperA4 = 9, xlPaperA4Small = 10, xlPaperA5 = 11,
		xlPaperB4 = 12, xlPaperB5 = 13, xlPaperFolio = 14, xlPaperQuarto = 15, xlPaper10x14 = 16, xlPaper11x17 = 17,
		xlPaperNote = 18, xlPaperEnvelope9 = 19, xlPaperEnvelope10 = 20, xlPaperEnvelope11 = 21, xlPaperEnvelope12 = 22,
		xlPaperEnvelope14 = 23, xlPaperCsheet = 24, xlPaperDsheet = 25, xlPaperEsheet = 26, xlPaperEnvelopeDL = 27,
		xlPaperEnvelopeC5 = 28, xlPaperEnvelopeC3 = 29, xlPaperEnvelopeC4 = 30, xlPaperEnvelopeC6 = 31,
		xlPaperEnvelopeC65 = 32, xlPaperEnvelopeB4 = 33, xlPaperEnvelopeB5 = 34, xlPaperEnvelopeB6 = 35,
		xlPaperEnvelopeItaly = 36, xlPaperEnvelopeMonarch = 37, xlPaperEnvelopePersonal = 38, xlPaperFanfoldUS = 39,
		xlPaperFanfoldStdGerman = 40, xlPaperFanfoldLegalGerman = 41, xlPaperUser = 256
	}

	public enum XlPageOrientation
	{
		xlPortrait = 1,
		xlLandscape = 2
	}

	public enum XlPrintLocation
	{
		xlPrintSheetEnd = 1,
		xlPrintInPlace = 16,
		xlPrintNoComments = -4142
	}

	public enum XlPrintErrors
	{
		xlPrintErrorsDisplayed = 0,
		xlPrintErrorsBlank = 1,
		xlPrintErrorsDash = 2,
		xlPrintErrorsNA = 3
	}

	public enum XlObjectSize
	{
		xlScreenSize = 1,
		xlFitToPage = 2,
		xlFullPage = 3
	}

	public class _Application
	{
		internal static readonly string[] PRINTERS = { "Generic Printer on Ne01:", PdfPrinter.Name + " on Ne02:" };

		private readonly CommandBars m_oCommandBars = new CommandBars();
		private readonly Workbooks m_oWorkbooks;
		private string m_sActivePrinter = PRINTERS[0];

		internal _Application()
		{
			m_oWorkbooks = new Workbooks((Application)this);
			foreach (string bar in new string[] { "Worksheet Menu Bar", "Chart Menu Bar" })
			{
				m_oCommandBars.Add(bar, MsoBarPosition.msoBarMenuBar, true, false).Visible = true;
				foreach (string menu in new string[] { "&File", "&Edit", "&View", "&Insert", "F&ormat", "&Tools", bar == "Chart Menu Bar" ? "&Chart" : "&Data", "&Window", "&Help" })
					m_oCommandBars[bar].Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, false).Caption = menu;
			}
			m_oCommandBars.Add("Standard", MsoBarPosition.msoBarTop, false, false).Visible = true;
			m_oCommandBars.Add("Formatting", MsoBarPosition.msoBarTop, false, false).Visible = true;
		}

		public string Version
		{
			get { return "10.0"; }
		}

		/// <summary>The main window: none here.</summary>
		public int Hwnd
		{
			get { return 0; }
		}

		public CommandBars CommandBars
		{
			get { return m_oCommandBars; }
		}

		public Workbooks Workbooks
		{
			get { return m_oWorkbooks; }
		}

		/// <summary>The workbook opened last, null if none is open.</summary>
		public Workbook ActiveWorkbook
		{
			get { return m_oWorkbooks.Count > 0 ? m_oWorkbooks[m_oWorkbooks.Count] : null; }
		}

		/// <summary>"&lt;printer&gt; on &lt;port&gt;": only an installed printer on its own port can be set.</summary>
		public string ActivePrinter
		{
			get { return m_sActivePrinter; }
			set
			{
				if (Array.IndexOf(PRINTERS, value) < 0)
					throw new COMException("Method 'ActivePrinter' of object '_Application' failed", unchecked((int)0x800A03EC));
				m_sActivePrinter = value;
			}
		}

		public void Quit()
		{
			foreach (Workbook book in m_oWorkbooks)
				book.Close(false, Type.Missing, Type.Missing);
		}
	}

	public class Application : _Application
	{
	}

	/// <summary>Starting Excel (new ApplicationClass()).</summary>
	public class ApplicationClass : Application
	{
	}

	public class Workbooks : IEnumerable
	{
		private readonly Application m_oApp;
		private readonly List<Workbook> m_oList = new List<Workbook>();

		internal Workbooks(Application pApp)
		{
			m_oApp = pApp;
		}

		public int Count
		{
			get { return m_oList.Count; }
		}

		/// <summary>A workbook by 1-based index or by name.</summary>
		public Workbook this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (Workbook book in m_oList)
						if (string.Compare(book.Name, (string)Index, true) == 0)
							return book;
					throw new COMException("Subscript out of range", unchecked((int)0x8002000B));
				}
				return m_oList[Convert.ToInt32(Index) - 1];
			}
		}

		/// <summary>Opens a workbook file (the Excel 2002/2003 form); ReadOnly true or a read-only file opens it read-only.</summary>
		public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
			object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
			object AddToMru, object Local, object CorruptLoad)
		{
			string file = Path.GetFullPath(Filename);
			if (!File.Exists(file))
				throw new COMException("'" + Filename + "' could not be found.", unchecked((int)0x800A03EC));
			bool readOnly = (ReadOnly is bool && (bool)ReadOnly) || (File.GetAttributes(file) & FileAttributes.ReadOnly) != 0;
			Workbook book = new Workbook(m_oApp, file, readOnly);
			m_oList.Add(book);
			return book;
		}

		internal void Remove(Workbook pBook)
		{
			m_oList.Remove(pBook);
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Workbook>(m_oList).GetEnumerator();
		}
	}

	public class Workbook
	{
		private readonly Application m_oApp;
		private readonly string m_sFullName;
		private readonly List<string> m_oLines = new List<string>();   // the file's lines other than defined names
		private readonly List<Worksheet> m_oSheets = new List<Worksheet>();
		private readonly DocumentProperties m_oBuiltIn = new DocumentProperties();
		private readonly DocumentProperties m_oCustom = new DocumentProperties();
		private readonly Names m_oNames = new Names();
		private readonly Window m_oWindow;
		private Worksheet m_oActive;

		internal Workbook(Application pApp, string pFile, bool pReadOnly)
		{
			m_oApp = pApp;
			m_sFullName = pFile;
			ReadOnly = pReadOnly;

			List<string[]> props = new List<string[]>();
			string active = null, selected = null;
			Worksheet sheet = null;
			foreach (string line in File.ReadAllLines(pFile, Encoding.UTF8))
			{
				string name, value;
				if (line.StartsWith("[") && line.TrimEnd().EndsWith("]"))
				{
					sheet = new Worksheet(this, m_oSheets.Count + 1, line.Trim().Substring(1, line.Trim().Length - 2));
					m_oSheets.Add(sheet);
				}
				else if (PropertyLines.TryParse(line, out name, out value))
				{
					if (sheet != null)
						sheet.SetOption(name, value);
					else if (name.StartsWith("Name:"))
					{
						m_oNames.Add(name.Substring(5), value, false);
						continue;
					}
					else if (name == "ActiveSheet")
						active = value;
					else if (name == "SelectedSheets")
						selected = value;
					else
						props.Add(new string[] { name, value });
				}
				else if (sheet != null)
					sheet.AddRow(line);
				m_oLines.Add(line);
			}
			if (m_oSheets.Count == 0)
				m_oSheets.Add(new Worksheet(this, 1, "Sheet1"));
			PropertyLines.Fill(m_oBuiltIn, m_oCustom, props);

			m_oActive = active != null ? (Worksheet)Sheets[active] : m_oSheets[0];
			m_oWindow = new Window(this);
			if (selected != null)
			{
				List<Worksheet> list = new List<Worksheet>();
				foreach (string s in selected.Split(','))
					list.Add((Worksheet)Sheets[s.Trim()]);
				m_oWindow.SelectedSheets = new Sheets(list);
			}
		}

		internal List<Worksheet> SheetList
		{
			get { return m_oSheets; }
		}

		internal Worksheet Active
		{
			get { return m_oActive; }
			set
			{
				m_oActive = value;
				m_oWindow.SelectedSheets = new Sheets(new List<Worksheet> { value });
			}
		}

		public Application Application
		{
			get { return m_oApp; }
		}

		public string FullName
		{
			get { return m_sFullName; }
		}

		public string Name
		{
			get { return Path.GetFileName(m_sFullName); }
		}

		public bool ReadOnly { get; private set; }

		public Sheets Sheets
		{
			get { return new Sheets(m_oSheets); }
		}

		public object ActiveSheet
		{
			get { return m_oActive; }
		}

		public Windows Windows
		{
			get { return new Windows(m_oWindow); }
		}

		public Names Names
		{
			get { return m_oNames; }
		}

		public object BuiltinDocumentProperties
		{
			get { return m_oBuiltIn; }
		}

		public object CustomDocumentProperties
		{
			get { return m_oCustom; }
		}

		/// <summary>Saves the workbook to its file: the content as read, with the defined names as they are now.</summary>
		public void Save()
		{
			if (ReadOnly)
				throw new COMException("Cannot save the read-only workbook " + Name, unchecked((int)0x800A03EC));
			List<string> lines = new List<string>();
			foreach (Name n in m_oNames)
				lines.Add("%Name:" + n.NameLocal + "=" + n.RefersTo);
			lines.AddRange(m_oLines);
			File.WriteAllLines(m_sFullName, lines.ToArray(), new UTF8Encoding(false));
		}

		public void Close(object SaveChanges, object Filename, object RouteWorkbook)
		{
			if (SaveChanges is bool && (bool)SaveChanges)
				Save();
			m_oApp.Workbooks.Remove(this);
		}
	}

	public class Sheets : IEnumerable
	{
		private readonly List<Worksheet> m_oSheets;

		internal Sheets(List<Worksheet> pSheets)
		{
			m_oSheets = pSheets;
		}

		public int Count
		{
			get { return m_oSheets.Count; }
		}

		/// <summary>A sheet by 1-based index or by name.</summary>
		public object this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (Worksheet sheet in m_oSheets)
						if (string.Compare(sheet.Name, (string)Index, true) == 0)
							return sheet;
					throw new COMException("Subscript out of range", unchecked((int)0x8002000B));
				}
				int i = Convert.ToInt32(Index);
				if (i < 1 || i > m_oSheets.Count)
					throw new COMException("Subscript out of range", unchecked((int)0x8002000B));
				return m_oSheets[i - 1];
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Worksheet>(m_oSheets).GetEnumerator();
		}
	}

	public class Worksheet
	{
		private const double LINE = PdfPrinter.Line, FIRST_LINE = PdfPrinter.Top, LAST_LINE = 24;

		private readonly Workbook m_oBook;
		private readonly List<string[]> m_oRows = new List<string[]>();

		internal Worksheet(Workbook pBook, int pIndex, string pName)
		{
			m_oBook = pBook;
			Index = pIndex;
			Name = pName;
			PageSetup = new PageSetup(pBook.Application);
			Selection = "A1";
		}

		internal string Selection { get; private set; }

		internal void AddRow(string pLine)
		{
			m_oRows.Add(pLine.Length == 0 ? new string[0] : pLine.Split('\t'));
		}

		// "%Selection=..." or a PageSetup property of the sheet
		internal void SetOption(string pName, string pValue)
		{
			if (pName == "Selection")
			{
				Selection = pValue;
				return;
			}
			PropertyInfo prop = typeof(PageSetup).GetProperty(pName);
			if (prop == null)
				throw new FormatException("Unknown sheet setting %" + pName + " in sheet " + Name);
			object value = pValue;
			if (prop.PropertyType.IsEnum)
				value = Enum.ToObject(prop.PropertyType, int.Parse(pValue, CultureInfo.InvariantCulture));
			else if (prop.PropertyType == typeof(double))
				value = double.Parse(pValue, CultureInfo.InvariantCulture);
			else if (prop.PropertyType == typeof(bool))
				value = pValue == "1" || string.Compare(pValue, "true", true) == 0;
			else if (prop.PropertyType == typeof(object))
				value = int.Parse(pValue, CultureInfo.InvariantCulture);
			prop.SetValue(PageSetup, value, null);
		}

		public string Name { get; set; }

		public int Index { get; private set; }

		public PageSetup PageSetup { get; private set; }

		/// <summary>Makes the sheet the active (and only selected) sheet of its workbook.</summary>
		public void Activate()
		{
			m_oBook.Active = this;
		}

		/// <summary>Prints the sheet's used range; only printing to a file (PrToFileName) does something here.</summary>
		public void PrintOut([Optional] object From, [Optional] object To, [Optional] object Copies, [Optional] object Preview, [Optional] object ActivePrinter,
			[Optional] object PrintToFile, [Optional] object Collate, [Optional] object PrToFileName)
		{
			int cols = 0;
			foreach (string[] row in m_oRows)
				cols = Math.Max(cols, row.Length);
			Print(0, m_oRows.Count - 1, 0, cols - 1, PrToFileName as string);
		}

		// the cells in rows/columns pFirst..pLast (0-based) as PostScript pages
		internal void Print(int pFirstRow, int pLastRow, int pFirstCol, int pLastCol, string pFile)
		{
			if (string.IsNullOrEmpty(pFile))
				return;

			// the job is printed the way the sheet is turned
			double w, h;
			PdfPrinter.GetPageSize(out w, out h);
			bool landscape = PageSetup.Orientation == XlPageOrientation.xlLandscape;
			if ((w > h) != landscape)
			{
				PdfPrinter.SetPageSize(h, w, landscape ? 3 : 0, 600, PdfPrinter.GetColor());
				double t = w;
				w = h;
				h = t;
			}

			int[] widths = new int[Math.Max(0, pLastCol - pFirstCol + 1)];
			for (int r = pFirstRow; r <= pLastRow; r++)
				for (int c = pFirstCol; c <= pLastCol; c++)
					widths[c - pFirstCol] = Math.Max(widths[c - pFirstCol], Cell(r, c).Length);

			int perPage = Math.Max(1, (int)((h - Math.Max(PageSetup.TopMargin, FIRST_LINE) - Math.Max(PageSetup.BottomMargin, LAST_LINE)) / LINE));
			List<string[]> pages = new List<string[]>();
			List<string> page = new List<string>();
			for (int r = pFirstRow; r <= pLastRow; r++)
			{
				string[] cells = new string[widths.Length];
				for (int c = pFirstCol; c <= pLastCol; c++)
					cells[c - pFirstCol] = Cell(r, c).PadRight(widths[c - pFirstCol]);
				page.Add(string.Join(PageSetup.PrintGridlines ? " | " : "  ", cells).TrimEnd());
				if (page.Count == perPage || r == pLastRow)
				{
					pages.Add(page.ToArray());
					page.Clear();
				}
			}
			PdfPrinter.WritePostScript(pFile, pages);
		}

		private string Cell(int pRow, int pCol)
		{
			return pRow < m_oRows.Count && pCol < m_oRows[pRow].Length ? m_oRows[pRow][pCol] : "";
		}
	}

	/// <summary>A chart sheet: none are read from the files here.</summary>
	public class Chart
	{
		public string Name { get; set; }

		public PageSetup PageSetup { get; private set; }
	}

	/// <summary>An Excel 5 dialog sheet: none are read from the files here.</summary>
	public class DialogSheet
	{
		public string Name { get; set; }

		public PageSetup PageSetup { get; private set; }
	}

	/// <summary>A block of cells ("B2:C4") of a worksheet.</summary>
	public class Range
	{
		private readonly int m_nFirstRow, m_nLastRow, m_nFirstCol, m_nLastCol;

		internal Range(Worksheet pSheet, string pAddress)
		{
			Worksheet = pSheet;
			string[] ends = pAddress.Replace("$", "").ToUpperInvariant().Split(':');
			Parse(ends[0], out m_nFirstRow, out m_nFirstCol);
			Parse(ends[ends.Length - 1], out m_nLastRow, out m_nLastCol);
		}

		private static void Parse(string pCell, out int pRow, out int pCol)
		{
			int i = 0;
			pCol = 0;
			while (i < pCell.Length && char.IsLetter(pCell[i]))
				pCol = pCol * 26 + (pCell[i++] - 'A' + 1);
			pCol--;
			pRow = int.Parse(pCell.Substring(i), CultureInfo.InvariantCulture) - 1;
		}

		public Worksheet Worksheet { get; private set; }

		public void PrintOut([Optional] object From, [Optional] object To, [Optional] object Copies, [Optional] object Preview, [Optional] object ActivePrinter,
			[Optional] object PrintToFile, [Optional] object Collate, [Optional] object PrToFileName)
		{
			Worksheet.Print(m_nFirstRow, m_nLastRow, m_nFirstCol, m_nLastCol, PrToFileName as string);
		}
	}

	public class Windows
	{
		private readonly Window m_oWindow;

		internal Windows(Window pWindow)
		{
			m_oWindow = pWindow;
		}

		public Window this[object Index]
		{
			get { return m_oWindow; }
		}
	}

	/// <summary>The workbook's window: the sheets selected in it and the cells selected on its active sheet.</summary>
	public class Window
	{
		private readonly Workbook m_oBook;

		internal Window(Workbook pBook)
		{
			m_oBook = pBook;
			SelectedSheets = new Sheets(new List<Worksheet> { (Worksheet)pBook.ActiveSheet });
		}

		public Sheets SelectedSheets { get; internal set; }

		public Range RangeSelection
		{
			get
			{
				Worksheet sheet = (Worksheet)m_oBook.ActiveSheet;
				return new Range(sheet, sheet.Selection);
			}
		}
	}

	/// <summary>The defined names of a workbook.</summary>
	public class Names : IEnumerable
	{
		private readonly List<Name> m_oNames = new List<Name>();

		public Name Add(object Name, object RefersTo, object Visible)
		{
			foreach (Name n in m_oNames)
			{
				if (string.Compare(n.NameLocal, (string)Name, true) == 0)
				{
					n.RefersTo = RefersTo;
					return n;
				}
			}
			Name name = new Name((string)Name, RefersTo);
			m_oNames.Add(name);
			return name;
		}

		/// <summary>A name by 1-based index or by its text; an unknown name fails as in Excel.</summary>
		public Name Item(object Index)
		{
			if (Index is string)
			{
				foreach (Name n in m_oNames)
					if (string.Compare(n.NameLocal, (string)Index, true) == 0)
						return n;
				throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
			}
			return m_oNames[Convert.ToInt32(Index) - 1];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Name>(m_oNames).GetEnumerator();
		}
	}

	public class Name
	{
		internal Name(string pName, object pRefersTo)
		{
			NameLocal = pName;
			RefersTo = pRefersTo;
		}

		public string NameLocal { get; private set; }

		/// <summary>What the name stands for, a formula such as ="text".</summary>
		public object RefersTo { get; set; }
	}

	public class PageSetup
	{
		private XlPrintLocation m_ePrintComments = XlPrintLocation.xlPrintNoComments;
		private XlPaperSize m_ePaperSize = XlPaperSize.xlPaperLetter;

		internal PageSetup(Application pApp)
		{
			Application = pApp;
			Orientation = XlPageOrientation.xlPortrait;
			TopMargin = BottomMargin = 72;
			LeftMargin = RightMargin = 54;
			HeaderMargin = FooterMargin = 36;
			Zoom = 100;
			FitToPagesTall = FitToPagesWide = 1;
			PrintErrors = XlPrintErrors.xlPrintErrorsDisplayed;
			ChartSize = XlObjectSize.xlScreenSize;
		}

		public Application Application { get; private set; }

		/// <summary>A paper size of Excel's list; another number fails as in Excel.</summary>
		public XlPaperSize PaperSize
		{
			get { return m_ePaperSize; }
			set
			{
				if (!Enum.IsDefined(typeof(XlPaperSize), value))
					throw new COMException("Unable to set the PaperSize property of the PageSetup class", unchecked((int)0x800A03EC));
				m_ePaperSize = value;
			}
		}

		public XlPageOrientation Orientation { get; set; }

		public double TopMargin { get; set; }

		public double BottomMargin { get; set; }

		public double LeftMargin { get; set; }

		public double RightMargin { get; set; }

		public double HeaderMargin { get; set; }

		public double FooterMargin { get; set; }

		public bool BlackAndWhite { get; set; }

		public bool Draft { get; set; }

		/// <summary>Where comments print; another number fails as in Excel.</summary>
		public XlPrintLocation PrintComments
		{
			get { return m_ePrintComments; }
			set
			{
				if (!Enum.IsDefined(typeof(XlPrintLocation), value))
					throw new COMException("Unable to set the PrintComments property of the PageSetup class", unchecked((int)0x800A03EC));
				m_ePrintComments = value;
			}
		}

		public XlPrintErrors PrintErrors { get; set; }

		public bool PrintGridlines { get; set; }

		/// <summary>The zoom in percent, or false when the sheet is fitted to FitToPagesWide x FitToPagesTall pages.</summary>
		public object Zoom { get; set; }

		public object FitToPagesTall { get; set; }

		public object FitToPagesWide { get; set; }

		public XlObjectSize ChartSize { get; set; }
	}
}
