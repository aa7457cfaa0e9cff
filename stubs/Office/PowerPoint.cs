// Stand-in for Microsoft PowerPoint (the PowerPoint 2002 / "10.0" interop, Microsoft.Office.Interop.PowerPoint): only the
// members the product's code calls. PowerPoint itself cannot run here; this does the host's part plainly.
//
// PRESENTATION FILE (what Presentations.Open reads): plain text, UTF-8.
//   %Name=Value        a property: Title, Subject, Author, Keywords, Comments, Category, Manager, Company are built-in,
//                      any other name is a custom property; %Tag:NAME=value is a presentation tag (Save writes them)
//   # Title            starts a slide with that title (its title placeholder)
//   other lines        the slide's text, one line each; [text](http://...) is a link on "text"
// Slides are 792 x 612 pt (landscape Letter). A slide prints as one page the way the printer stand-in
// (Mirilix.Stubs.PdfPrinter) draws it: Courier 10 pt, lines 12 pt apart from 48 pt below the top, 36 pt from the left,
// the title first; text ranges report those places as their bounds.
// PRINTOUT(From, To, PrintToFile) writes PostScript of those slides on the printer's page size, turned the slides' way.
// EVENTS: a sink given to the EApplication connection point (UCOMIConnectionPoint.Advise) is called by DispId as PowerPoint
// does: 2006 a presentation was opened, 2007 a new one was made, 2018 before a save, 2004 a presentation closes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;
using Mirilix.Stubs;

#pragma warning disable 618 // UCOMIConnectionPoint(Container): the interfaces the product's code casts to

namespace Microsoft.Office.Interop.PowerPoint
{
	public enum PpSlideSizeType
	{
		ppSlideSizeOnScreen = 1,
		ppSlideSizeLetterPaper = 2,
		ppSlideSizeA4Paper = 3,
		ppSlideSizeCustom = 7
	}

	public enum PpPrintColorType
	{
		ppPrintColor = 1,
		ppPrintBlackAndWhite = 2,
		ppPrintPureBlackAndWhite = 3
	}

	public enum PpPrintOutputType
	{
		ppPrintOutputSlides = 1,
		ppPrintOutputTwoSlideHandouts = 2,
		ppPrintOutputThreeSlideHandouts = 3,
		ppPrintOutputSixSlideHandouts = 4,
		ppPrintOutputNotesPages = 5,
		ppPrintOutputOutline = 6,
		ppPrintOutputBuildSlides = 7,
		ppPrintOutputFourSlideHandouts = 8,
		ppPrintOutputNineSlideHandouts = 9,
		ppPrintOutputOneSlideHandouts = 10
	}

	public enum PpPrintHandoutOrder
	{
		ppPrintHandoutVerticalFirst = 1,
		ppPrintHandoutHorizontalFirst = 2
	}

	/// <summary>
	/// PowerPoint's application events, as the product's sink names them; PowerPoint calls them by DispId
	/// (2004 PresentationClose, 2006 PresentationOpen, 2007 NewPresentation, 2009/2010 WindowActivate/WindowDeactivate,
	/// 2018 PresentationBeforeSave).
	/// </summary>
	[Guid("914934C2-5A91-11CF-8700-00AA0060263B")]
	public interface EApplication
	{
		[DispId(2018)] void PresentationOpen(Presentation Pres, ref bool Cancel);
		[DispId(2004)] void PresentationBeforeClose(Presentation Pres);
		[DispId(2006)] void PresentationNewSlide(Presentation Pres);
		[DispId(2007)] void PresentationSave(Presentation Pres);
		[DispId(2009)] void PresentationSlideShowBegin(Presentation Pres, DocumentWindow Wn);
		[DispId(2010)] void PresentationSlideShowEnd(Presentation Pres, DocumentWindow Wn);
	}

	public class _Application : UCOMIConnectionPointContainer
	{
		private readonly CommandBars m_oCommandBars = new CommandBars();
		private readonly Presentations m_oPresentations;
		private readonly EventPoint m_oEvents;

		internal _Application()
		{
			m_oPresentations = new Presentations((Application)this);
			m_oEvents = new EventPoint(this);
			m_oCommandBars.Add("Menu Bar", MsoBarPosition.msoBarMenuBar, true, false).Visible = true;
			foreach (string menu in new string[] { "&File", "&Edit", "&View", "&Insert", "F&ormat", "&Tools", "Sli&de Show", "&Window", "&Help" })
				m_oCommandBars["Menu Bar"].Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, false).Caption = menu;
			m_oCommandBars.Add("Standard", MsoBarPosition.msoBarTop, false, false).Visible = true;
			m_oCommandBars.Add("Formatting", MsoBarPosition.msoBarTop, false, false).Visible = true;
		}

		public string Version
		{
			get { return "10.0"; }
		}

		/// <summary>The main window: none here.</summary>
		public int HWND
		{
			get { return 0; }
		}

		public CommandBars CommandBars
		{
			get { return m_oCommandBars; }
		}

		public Presentations Presentations
		{
			get { return m_oPresentations; }
		}

		public Presentation ActivePresentation
		{
			get
			{
				if (m_oPresentations.Count == 0)
					throw new COMException("Presentation (unknown member) : Invalid request.  There is no currently active document window.");
				return m_oPresentations.Active;
			}
		}

		public DocumentWindow ActiveWindow
		{
			get { return ActivePresentation.Window; }
		}

		public void Quit()
		{
			foreach (Presentation p in m_oPresentations)
				p.Close();
		}

		// the application events, called on the sinks by DispId
		internal void Raise(int pDispId, params object[] pArgs)
		{
			foreach (object sink in m_oEvents.Sinks)
			{
				foreach (MethodInfo m in typeof(EApplication).GetMethods())
				{
					DispIdAttribute id = (DispIdAttribute)Attribute.GetCustomAttribute(m, typeof(DispIdAttribute));
					if (id != null && id.Value == pDispId)
						m.Invoke(sink, pArgs);
				}
			}
		}

		public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
		{
			throw new NotImplementedException();
		}

		public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
		{
			if (riid != typeof(EApplication).GUID)
				throw new COMException("No such connection point", unchecked((int)0x80040200));
			ppCP = m_oEvents;
		}

		// the connection point of EApplication
		private class EventPoint : UCOMIConnectionPoint
		{
			private readonly _Application m_oApp;
			public readonly Dictionary<int, object> m_oSinks = new Dictionary<int, object>();
			private int m_nCookie;

			public EventPoint(_Application pApp)
			{
				m_oApp = pApp;
			}

			public IEnumerable<object> Sinks
			{
				get { return new List<object>(m_oSinks.Values); }
			}

			public void Advise(object pUnkSink, out int pdwCookie)
			{
				if (!(pUnkSink is EApplication))
					throw new COMException("Cannot connect: the sink does not implement EApplication", unchecked((int)0x80040202));
				pdwCookie = ++m_nCookie;
				m_oSinks[pdwCookie] = pUnkSink;
			}

			public void Unadvise(int dwCookie)
			{
				m_oSinks.Remove(dwCookie);
			}

			public void GetConnectionInterface(out Guid pIID)
			{
				pIID = typeof(EApplication).GUID;
			}

			public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC)
			{
				ppCPC = m_oApp;
			}

			public void EnumConnections(out UCOMIEnumConnections ppEnum)
			{
				throw new NotImplementedException();
			}
		}
	}

	public class Application : _Application
	{
	}

	/// <summary>Starting PowerPoint (new ApplicationClass()).</summary>
	public class ApplicationClass : Application
	{
	}

	public class Presentations : IEnumerable
	{
		private readonly Application m_oApp;
		private readonly ArrayList m_oList = new ArrayList();

		internal Presentations(Application pApp)
		{
			m_oApp = pApp;
		}

		public int Count
		{
			get { return m_oList.Count; }
		}

		internal Presentation Active
		{
			get { return (Presentation)m_oList[m_oList.Count - 1]; }
		}

		public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
		{
			Presentation pres = new Presentation(m_oApp, Path.GetFullPath(FileName), ReadOnly == MsoTriState.msoTrue);
			m_oList.Add(pres);
			m_oApp.Raise(2006, pres);
			return pres;
		}

		/// <summary>PowerPoint 2000 form.</summary>
		public Presentation OpenOld(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
		{
			return Open(FileName, ReadOnly, Untitled, WithWindow);
		}

		internal void Remove(Presentation pPres)
		{
			m_oList.Remove(pPres);
		}

		public IEnumerator GetEnumerator()
		{
			return ((ArrayList)m_oList.Clone()).GetEnumerator();
		}
	}

	public class Presentation
	{
		private readonly Application m_oApp;
		private readonly string m_sFullName;
		private readonly bool m_bReadOnly;
		private readonly List<string> m_oLines = new List<string>();   // the file's lines other than tags
		private readonly List<Slide> m_oSlides = new List<Slide>();
		private readonly DocumentProperties m_oBuiltIn = new DocumentProperties();
		private readonly DocumentProperties m_oCustom = new DocumentProperties();

		internal Presentation(Application pApp, string pFile, bool pReadOnly)
		{
			m_oApp = pApp;
			m_sFullName = pFile;
			m_bReadOnly = pReadOnly;
			Tags = new Tags();
			PrintOptions = new PrintOptions();
			PageSetup = new PageSetup();

			List<string[]> props = new List<string[]>();
			Slide slide = null;
			foreach (string line in File.ReadAllLines(pFile, Encoding.UTF8))
			{
				string name, value;
				if (PropertyLines.TryParse(line, out name, out value))
				{
					if (name.StartsWith("Tag:"))
					{
						Tags.Add(name.Substring(4), value);
						continue;
					}
					props.Add(new string[] { name, value });
				}
				else if (line.StartsWith("# "))
				{
					slide = new Slide(this, m_oSlides.Count + 1, line.Substring(2).Trim());
					m_oSlides.Add(slide);
				}
				else if (line.Trim().Length > 0 || slide != null)
				{
					if (slide == null)
					{
						slide = new Slide(this, m_oSlides.Count + 1, null);
						m_oSlides.Add(slide);
					}
					slide.AddLine(line);
				}
				m_oLines.Add(line);
			}
			PropertyLines.Fill(m_oBuiltIn, m_oCustom, props);
			Window = new DocumentWindow(this);
		}

		internal DocumentWindow Window { get; private set; }

		internal List<Slide> SlideList
		{
			get { return m_oSlides; }
		}

		public string FullName
		{
			get { return m_sFullName; }
		}

		public string Name
		{
			get { return Path.GetFileName(m_sFullName); }
		}

		public Slides Slides
		{
			get { return new Slides(this); }
		}

		public PageSetup PageSetup { get; private set; }

		public PrintOptions PrintOptions { get; private set; }

		public Tags Tags { get; private set; }

		public object BuiltInDocumentProperties
		{
			get { return m_oBuiltIn; }
		}

		public object CustomDocumentProperties
		{
			get { return m_oCustom; }
		}

		/// <summary>Saves the presentation to its file: the content as read, with the tags as they are now.</summary>
		public void Save()
		{
			bool cancel = false;
			object[] args = { this, cancel };
			m_oApp.Raise(2018, args);
			if ((bool)args[1])
				return;
			if (m_bReadOnly)
				throw new COMException("Presentation.Save : " + Name + " is read-only.");
			List<string> lines = new List<string>();
			for (int i = 1; i <= Tags.Count; i++)
				lines.Add("%Tag:" + Tags.Name(i) + "=" + Tags.Value(i));
			lines.AddRange(m_oLines);
			File.WriteAllLines(m_sFullName, lines.ToArray(), new UTF8Encoding(false));
		}

		public void Close()
		{
			m_oApp.Raise(2004, this);
			m_oApp.Presentations.Remove(this);
		}

		/// <summary>Prints slides From..To (numbered from PageSetup.FirstSlideNumber) to the file PrintToFile as PostScript.</summary>
		public void PrintOut(int From, int To, string PrintToFile, int Copies, MsoTriState Collate)
		{
			if (string.IsNullOrEmpty(PrintToFile))
				return;
			int offset = PageSetup.FirstSlideNumber - 1;
			List<string[]> pages = new List<string[]>();
			for (int n = From; n <= To; n++)
				if (n - offset >= 1 && n - offset <= m_oSlides.Count)
					pages.Add(m_oSlides[n - offset - 1].PrintedLines.ToArray());

			// the job is printed the way the slides are turned
			double w, h;
			PdfPrinter.GetPageSize(out w, out h);
			if ((PageSetup.SlideWidth > PageSetup.SlideHeight) != (w > h))
				PdfPrinter.SetPageSize(h, w, PageSetup.SlideWidth > PageSetup.SlideHeight ? 2 : 1, 600, PdfPrinter.GetColor());
			PdfPrinter.WritePostScript(PrintToFile, pages);
		}
	}

	public class Slides : IEnumerable
	{
		private readonly Presentation m_oPres;

		internal Slides(Presentation pPres)
		{
			m_oPres = pPres;
		}

		public int Count
		{
			get { return m_oPres.SlideList.Count; }
		}

		public Slide this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (Slide s in m_oPres.SlideList)
						if (s.Name == (string)Index)
							return s;
					throw new COMException("Slides.Item : Item " + Index + " not found in the Slides collection.");
				}
				int i = Convert.ToInt32(Index);
				if (i < 1 || i > Count)
					throw new COMException("Slides.Item : Integer out of range. " + i + " is not in the valid range of 1 to " + Count + ".");
				return m_oPres.SlideList[i - 1];
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Slide>(m_oPres.SlideList).GetEnumerator();
		}
	}

	public class Slide
	{
		internal const double TOP = PdfPrinter.Top, LINE = PdfPrinter.Line, LEFT = PdfPrinter.Left, CHAR = PdfPrinter.CharWidth, FONT = PdfPrinter.FontSize;

		private readonly Presentation m_oPres;
		private readonly List<string> m_oLines = new List<string>();   // printed lines: the title (if any) first
		private readonly List<Hyperlink> m_oLinks = new List<Hyperlink>();
		private readonly Shape m_oTitle;

		internal Slide(Presentation pPres, int pIndex, string pTitle)
		{
			m_oPres = pPres;
			SlideIndex = pIndex;
			Name = "Slide" + pIndex;
			if (pTitle != null)
			{
				m_oTitle = new Shape(new TextRange(pTitle, LEFT, TOP - FONT, pTitle.Length * CHAR, LINE));
				m_oLines.Add(pTitle);
			}
		}

		internal void AddLine(string pLine)
		{
			StringBuilder text = new StringBuilder();
			int i = 0;
			foreach (Match m in Regex.Matches(pLine, @"\[([^\]]*)\]\(([^)\s]+)\)"))
			{
				text.Append(pLine, i, m.Index - i);
				TextRange range = new TextRange(m.Groups[1].Value, LEFT + text.Length * CHAR, TOP - FONT + m_oLines.Count * LINE, m.Groups[1].Value.Length * CHAR, LINE);
				m_oLinks.Add(new Hyperlink(m.Groups[2].Value, new ActionSetting(range)));
				text.Append(m.Groups[1].Value);
				i = m.Index + m.Length;
			}
			text.Append(pLine.Substring(i));
			m_oLines.Add(text.ToString());
		}

		internal List<string> PrintedLines
		{
			get { return m_oLines; }
		}

		public int SlideIndex { get; private set; }

		public string Name { get; set; }

		public Shapes Shapes
		{
			get { return new Shapes(m_oTitle); }
		}

		public Hyperlinks Hyperlinks
		{
			get { return new Hyperlinks(m_oLinks); }
		}

		public void Select()
		{
			m_oPres.Window.Selection.SlideRange = new SlideRange(new List<Slide> { this });
		}
	}

	public class SlideRange : IEnumerable
	{
		private readonly List<Slide> m_oSlides;

		internal SlideRange(List<Slide> pSlides)
		{
			m_oSlides = pSlides;
		}

		public int Count
		{
			get { return m_oSlides.Count; }
		}

		public Slide this[object Index]
		{
			get { return m_oSlides[Convert.ToInt32(Index) - 1]; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_oSlides.GetEnumerator();
		}
	}

	public class DocumentWindow
	{
		internal DocumentWindow(Presentation pPres)
		{
			Selection = new Selection();
			Selection.SlideRange = new SlideRange(pPres.SlideList.Count > 0 ? new List<Slide> { pPres.SlideList[0] } : new List<Slide>());
		}

		public Selection Selection { get; private set; }
	}

	public class Selection
	{
		public SlideRange SlideRange { get; internal set; }
	}

	public class Shapes
	{
		private readonly Shape m_oTitle;

		internal Shapes(Shape pTitle)
		{
			m_oTitle = pTitle;
		}

		/// <summary>The title placeholder, null if the slide has none.</summary>
		public Shape Title
		{
			get { return m_oTitle; }
		}
	}

	public class Shape
	{
		internal Shape(TextRange pText)
		{
			TextFrame = new TextFrame(pText);
			Left = pText.BoundLeft;
			Top = pText.BoundTop;
			Width = pText.BoundWidth;
			Height = pText.BoundHeight;
		}

		public MsoTriState HasTextFrame
		{
			get { return MsoTriState.msoTrue; }
		}

		public TextFrame TextFrame { get; private set; }

		public float Left { get; set; }

		public float Top { get; set; }

		public float Width { get; set; }

		public float Height { get; set; }
	}

	public class TextFrame
	{
		internal TextFrame(TextRange pRange)
		{
			TextRange = pRange;
		}

		public TextRange TextRange { get; private set; }
	}

	public class TextRange
	{
		internal TextRange(string pText, double pLeft, double pTop, double pWidth, double pHeight)
		{
			Text = pText;
			BoundLeft = (float)pLeft;
			BoundTop = (float)pTop;
			BoundWidth = (float)pWidth;
			BoundHeight = (float)pHeight;
		}

		public string Text { get; set; }

		public float BoundLeft { get; private set; }

		public float BoundTop { get; private set; }

		public float BoundWidth { get; private set; }

		public float BoundHeight { get; private set; }
	}

	public class Hyperlinks : IEnumerable
	{
		private readonly List<Hyperlink> m_oLinks;

		internal Hyperlinks(List<Hyperlink> pLinks)
		{
			m_oLinks = pLinks;
		}

		public int Count
		{
			get { return m_oLinks.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_oLinks.GetEnumerator();
		}
	}

	/// <summary>A link on a text range: its Parent is the range's ActionSetting, whose Parent is the TextRange.</summary>
	public class Hyperlink
	{
		internal Hyperlink(string pAddress, ActionSetting pParent)
		{
			Address = pAddress;
			Parent = pParent;
		}

		public string Address { get; private set; }

		public MsoHyperlinkType Type
		{
			get { return MsoHyperlinkType.msoHyperlinkRange; }
		}

		public object Parent { get; private set; }
	}

	public class ActionSetting
	{
		internal ActionSetting(object pParent)
		{
			Parent = pParent;
		}

		public object Parent { get; private set; }
	}

	public class PageSetup
	{
		public PageSetup()
		{
			FirstSlideNumber = 1;
			SlideWidth = 792;
			SlideHeight = 612;
			SlideSize = PpSlideSizeType.ppSlideSizeCustom;
			NotesOrientation = MsoOrientation.msoOrientationVertical;
		}

		public int FirstSlideNumber { get; set; }

		public float SlideWidth { get; set; }

		public float SlideHeight { get; set; }

		public PpSlideSizeType SlideSize { get; set; }

		public MsoOrientation SlideOrientation
		{
			get { return SlideWidth >= SlideHeight ? MsoOrientation.msoOrientationHorizontal : MsoOrientation.msoOrientationVertical; }
			set
			{
				if (value != SlideOrientation && value != MsoOrientation.msoOrientationMixed)
				{
					float w = SlideWidth;
					SlideWidth = SlideHeight;
					SlideHeight = w;
				}
			}
		}

		public MsoOrientation NotesOrientation { get; set; }
	}

	public class PrintOptions
	{
		public PrintOptions()
		{
			ActivePrinter = "Generic Printer";
			PrintColorType = PpPrintColorType.ppPrintColor;
			FitToPage = MsoTriState.msoTrue;
			FrameSlides = MsoTriState.msoFalse;
			PrintComments = MsoTriState.msoFalse;
			OutputType = PpPrintOutputType.ppPrintOutputSlides;
			HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutHorizontalFirst;
			PrintInBackground = MsoTriState.msoTrue;
		}

		public string ActivePrinter { get; set; }

		public PpPrintColorType PrintColorType { get; set; }

		public MsoTriState FitToPage { get; set; }

		public MsoTriState FrameSlides { get; set; }

		public MsoTriState PrintComments { get; set; }

		public PpPrintOutputType OutputType { get; set; }

		public PpPrintHandoutOrder HandoutOrder { get; set; }

		public MsoTriState PrintInBackground { get; set; }
	}

	/// <summary>Named strings kept in the presentation (names upper case, as PowerPoint keeps them).</summary>
	public class Tags
	{
		private readonly List<string[]> m_oTags = new List<string[]>();

		public int Count
		{
			get { return m_oTags.Count; }
		}

		public void Add(string Name, string Value)
		{
			string name = Name.ToUpperInvariant();
			foreach (string[] t in m_oTags)
			{
				if (t[0] == name)
				{
					t[1] = Value;
					return;
				}
			}
			m_oTags.Add(new string[] { name, Value });
		}

		public string Name(int Index)
		{
			return m_oTags[Index - 1][0];
		}

		public string Value(int Index)
		{
			return m_oTags[Index - 1][1];
		}
	}
}
