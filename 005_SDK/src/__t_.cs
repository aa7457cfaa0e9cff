/*
 * Keeps the in-memory model of a plot batch and its XML persistence: a PlotJob owns an ordered
 * list of CadDrawing entries, and OutputOptions holds log and text settings. Each type reads
 * itself from an XmlNode in a constructor and writes itself back through WriteXml on an
 * XmlTextWriter, with a job writing its own fields, then its options, then its drawings in list
 * order. Ids come from incrementing the shared ItemSource.gb: a job keeps its value in the upper
 * 16 bits, and AddDrawing merges that into each drawing's id so a drawing id carries both its own
 * counter value and its job's.
 */
using System;
using System.Collections;
using System.Xml;

using Mirilix.SDK;

#region Data Classes...
/// <summary>
/// Static holder of two strings; the private constructor prevents instances, and Secondary starts
/// as null, so readers must check it before use.
/// </summary>
internal class TextConstants
	{
	private TextConstants() {}

	public static string Primary = "SOFTWARE\\Mirilix Software\\Brewery\\V45\\Batch";
	public static string Secondary = null;
	}

/// <summary>
/// This class represents an individual drawing.
/// </summary>
internal class CadDrawing
{
	private string fileName;	// Drawing file name.
	private string extension;	// Drawing file extension.
	private string directory;	// Drawing directory.
	private string layout;
	private string plotStyle;
	private string paperSize;
	private string scale;
	private string orientation;
	private string device;
	private string notes;
	private bool customScale;
	private bool scaleLineweights;
	/// <summary>
	/// The low 16 bits come from the counter at construction; the Id setter replaces the upper bits
	/// with the owning job's id.
	/// </summary>
	private uint id;	// ID for tagging into the plot job.

	/// <summary>
	/// Stays -1 until a caller sets it; it is not written to XML, and only the copy constructor
	/// carries it over.
	/// </summary>
	private int index;
	private bool needsSave;

	// Constructor
	public CadDrawing(string pFileName)
	{
		// Increments ItemSource.gb and takes the new value, so each new drawing starts with a
		// fresh counter value and no job bits.
		id = (uint)((ItemSource.gb = ItemSource.gb + 1u)); 

		directory = System.IO.Path.GetDirectoryName(pFileName);
		fileName = System.IO.Path.GetFileName(pFileName);
		extension = System.IO.Path.GetExtension(pFileName);

		// Layout starts as null here, but as an empty string when read from XML without a layout
		// node.
		layout = null;
		plotStyle = StringDecoder.Decode("\u001E?<;/6.");
		paperSize = "";
		scale = "";
		orientation = "";
		device = "";

		customScale = false;
		scaleLineweights = false;

		index = -1;
		needsSave = false;

		notes = "";
	}

	/// <summary>
	/// Reads each field from a child path of pXmlNode. The file-name node is required, since its
	/// Value is used without a null check; every other missing node falls back to the same default
	/// as the path constructor, except layout, which becomes an empty string. bool.Parse throws a
	/// FormatException when a flag node holds anything other than True or False text.
	/// </summary>
	public CadDrawing(XmlNode pXmlNode)
	{
		id = (uint)((ItemSource.gb = ItemSource.gb + 1u)); 
		XmlNode cXmlNode;

		// Get the tags...
		cXmlNode = pXmlNode.SelectSingleNode(StringDecoder.Decode("\u001C36?\u0014;7?u.?\".rs"));
		directory = System.IO.Path.GetDirectoryName(cXmlNode.Value);
		fileName = System.IO.Path.GetFileName(cXmlNode.Value);
		extension = System.IO.Path.GetExtension(cXmlNode.Value);
		
		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\u0016;#5/.u.?\".rs"));
		layout		= cXmlNode == null ? "" : cXmlNode.Value;

		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\n65.\t?./*u.?\".rs"));
		plotStyle	= cXmlNode == null ? StringDecoder.Decode("\u001E?<;/6.") : cXmlNode.Value;

		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\n65.\u001E?,39?u.?\".rs"));
		paperSize	= cXmlNode == null ? "" : cXmlNode.Value;

		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\u0016;#?()u.?\".rs"));
		scale		= cXmlNode == null ? "" : cXmlNode.Value;

		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\n65.\u001B(?;u.?\".rs"));
		orientation	= cXmlNode == null ? "" : cXmlNode.Value;

		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\u000A65.\u00099;6?u.?\u0022.rs"));
		device		= cXmlNode == null ? "" : cXmlNode.Value;

		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\n65.\t?..34=)u.?\".rs"));
		notes		= cXmlNode == null ? "" : cXmlNode.Value;

		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\u00099;6?\u0019/).57u.?\u0022.rs"));
		customScale	= cXmlNode == null ? false : bool.Parse(cXmlNode.Value);

		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\t9;6?\u0016\ru.?\".rs"));
		scaleLineweights	= cXmlNode == null ? false : bool.Parse(cXmlNode.Value);

		// Index and the save flag are not stored in XML, so a loaded drawing starts with no
		// position and unmodified.
		index = -1;
		needsSave = false;
	}

	/// <summary>
	/// Writes this drawing into the config file.
	/// </summary>
	/// <param name="pWriter">XML writer</param>
	/// <returns>Write to config file</returns>
	public bool WriteXml(XmlTextWriter pWriter)
	{
		// Writes one element holding the full path and the nine settings as child strings, the two
		// flags as bool.ToString text that bool.Parse accepts on reading; id, index and the save
		// flag are not written, and the method always returns true.
		pWriter.WriteStartElement (StringDecoder.Decode("\u001E(;-34="));
		pWriter.WriteElementString(StringDecoder.Decode("\u001C36?\u0014;7?"), GetFullPath);
		pWriter.WriteElementString(StringDecoder.Decode("\u0016;#5/."), layout);
		pWriter.WriteElementString(StringDecoder.Decode("\n65.\t?./*"), plotStyle);
		pWriter.WriteElementString(StringDecoder.Decode("\n65.\u001E?,39?"), paperSize);
		pWriter.WriteElementString(StringDecoder.Decode("\u0016;#?()"), scale);
		pWriter.WriteElementString(StringDecoder.Decode("\n65.\u001B(?;"), orientation);
		pWriter.WriteElementString(StringDecoder.Decode("\n65.\t9;6?"), device);
		pWriter.WriteElementString(StringDecoder.Decode("\n65.\t?..34=)"), notes);
		pWriter.WriteElementString(StringDecoder.Decode("\t9;6?\u0019/).57"), customScale.ToString());
		pWriter.WriteElementString(StringDecoder.Decode("\t9;6?\u0016\r"), scaleLineweights.ToString());

		pWriter.WriteEndElement();
		return true;
	}

	/// <summary>
	/// Copies every field except id, which is drawn fresh from the counter, so the copy has no job
	/// bits until a job adds it; Index and NeedsSave are carried over.
	/// </summary>
	public CadDrawing(CadDrawing pCadDrawing)
	{
		id = (uint)((ItemSource.gb = ItemSource.gb + 1u));
		fileName = pCadDrawing.FileName;
		extension = pCadDrawing.Extension;
		directory = pCadDrawing.Directory;

		layout = pCadDrawing.Layout;
		plotStyle = pCadDrawing.PlotStyle;
		paperSize = pCadDrawing.PaperSize;
		scale = pCadDrawing.Scale;
		orientation = pCadDrawing.Orientation;
		device = pCadDrawing.Device;
		notes = pCadDrawing.Notes;

		customScale = pCadDrawing.CustomScale;
		scaleLineweights = pCadDrawing.ScaleLineweights;

		index = pCadDrawing.Index;
		needsSave = pCadDrawing.NeedsSave;
	}

	// File name accessors
	public string FileName
	{
		get { return fileName; }
	}
	public string Extension
	{
		get { return extension; }
	}
	public string Directory
	{
		get { return directory; }
	}

	/// <summary>
	/// Joins directory and file name with one separator, skipping it when directory already ends
	/// with it, so a directory with a trailing separator does not produce a doubled one.
	/// </summary>
	public string GetFullPath
	{
		get
		{
			if(directory.EndsWith(StringDecoder.Decode("\u0006")))
				return directory + fileName;
			return directory + StringDecoder.Decode("\u0006") + fileName;
		}
	}

	public string Layout
	{
		get { return layout; }
		set { layout = value; }
	}

	public string PlotStyle
	{
		get { return plotStyle; }
		set { plotStyle = value; }
	}

	public string PaperSize
	{
		get { return paperSize; }
	}
	public string Scale
	{
		get { return scale; }
	}
	public string Orientation
	{
		get { return orientation; }
	}
	public string Device
	{
		get { return device; }
	}
	public string Notes
	{
		get { return notes; }
		set { notes = value; }
	}

	public bool CustomScale
	{
		get { return customScale; }
	}
	public bool ScaleLineweights
	{
		get { return scaleLineweights; }
	}


	public uint Id
	{
		get { return id; }
		// Keeps the low 16 bits of the current id, because the uint shifts clear the upper half,
		// and adds value, which AddDrawing passes as the job id with its low half empty. Example:
		// drawing counter 5 (0x00000005) added to job 3 (0x00030000) gives 0x00030005, and setting
		// it again with job 4 gives 0x00040005. A counter above 65535 loses its upper bits here.
		set { id = (uint)(id << 16 >> 16) + value; }
	}

	public int Index
	{
		get { return index; }
		set { index = value; }
	}

	public bool NeedsSave
	{
		get { return needsSave; }
		set { needsSave = value; }
	}
}

/// <summary>
/// Represents a plot job holding a list of drawings.
/// </summary>
internal class PlotJob
{
	private string fileName, extension, directory;
	private uint id;

	private int colorDepth;
	private int lineQuality;

	private Mirilix.SDK.JobOpts jobOptions;

	private int selectedIndex;

	/// <summary>
	/// List of drawings in this job.
	/// </summary>
	private ArrayList drawings;

	public PlotJob(string pPlotFileName, AConversionSettings pGlobalConvSet)
	{
		// Shifts the counter value into the upper 16 bits, leaving the low half zero so AddDrawing
		// can add it to a drawing's counter; values above 65535 lose their top bits in the shift.
		id = (uint)((ItemSource.gb = ItemSource.gb + 1u)) << 16;
		selectedIndex = -1;
		
		directory = System.IO.Path.GetDirectoryName(pPlotFileName);
		fileName = System.IO.Path.GetFileName(pPlotFileName);
		extension = System.IO.Path.GetExtension(pPlotFileName);

		// This constructor sets jobOptions, colorDepth and lineQuality only through LoadSettings.
		LoadSettings(pGlobalConvSet);

		drawings = new ArrayList();
	}

	public PlotJob(XmlNode pXmlNode, AConversionSettings pGlobalConvSet)
	{
		// Set first so that ReadFromXml below has an object to read into; without a job-options
		// node the global copy is kept as it is.
		jobOptions = pGlobalConvSet.GetJobOptsCopy();
           
		id = (uint)((ItemSource.gb = ItemSource.gb + 1u)) << 16;

		XmlNode cXmlNode;

		// Get the tags...
		cXmlNode = pXmlNode.SelectSingleNode(StringDecoder.Decode("\u000A65.\u001C36?\u0014;7?u.?\u0022.rs"));
		// The plot-file path node is required, since its Value is used without a null check.
		directory = System.IO.Path.GetDirectoryName(cXmlNode.Value);
		fileName = System.IO.Path.GetFileName(cXmlNode.Value);
		extension = System.IO.Path.GetExtension(cXmlNode.Value);

		cXmlNode = pXmlNode.SelectSingleNode(StringDecoder.Decode("\u0019565(\u001E?*.2u.?\".rs"));
		// A missing color depth or line quality falls back to the global settings; a present value
		// must parse as int, or int.Parse throws.
		colorDepth = cXmlNode == null? pGlobalConvSet.GetInt(StringDecoder.Decode("\u0019565(\u001E?*.2")) : int.Parse(cXmlNode.Value);
		cXmlNode = pXmlNode.SelectSingleNode(StringDecoder.Decode("\u001634?\u0008?)u.?\".rs"));
		lineQuality = cXmlNode == null? pGlobalConvSet.GetInt(StringDecoder.Decode("\u001634?\u000B/;63.#")) : int.Parse(cXmlNode.Value);

		// Job Options
		cXmlNode = pXmlNode.SelectSingleNode(StringDecoder.Decode("\u001058\u0015*.354)"));
		if(cXmlNode != null) jobOptions.ReadFromXml(cXmlNode);

		selectedIndex = -1;
		// The list must exist before the loop, because AddDrawing reads drawings.Count.
		drawings = new ArrayList();

		XmlNodeList cXmlNodeList;
		cXmlNodeList = pXmlNode.SelectNodes(StringDecoder.Decode("\u001E(;-34="));			
		CadDrawing cItem;
		foreach(XmlNode cXmlNodeO in cXmlNodeList)
		{
			cItem = new CadDrawing(cXmlNodeO);
			if(cItem != null)
			{
				// Passing -1 appends, so drawings keep document order, and AddDrawing tags each
				// one with this job's id.
				AddDrawing(cItem, -1);
			}
		}
	}

	/// <summary>
	/// Loads the job options and settings from the global set of conversion settings.
	/// </summary>
	/// <param name="pGlobalConvSet"></param>
	public void LoadSettings(AConversionSettings pGlobalConvSet)
	{
		jobOptions = pGlobalConvSet.GetJobOptsCopy();
		colorDepth = pGlobalConvSet.GetInt(StringDecoder.Decode("\u0019565(\u001E?*.2"));
		lineQuality = pGlobalConvSet.GetInt(StringDecoder.Decode("\u001634?\u000B/;63.#"));
	}

	/// <summary>
	/// Updates the global conversion settings with the local per-job settings.
	/// </summary>
	/// <param name="pGlobalConvSet"></param>
	public void SaveSettings(AConversionSettings pGlobalConvSet)
	{
		// Assigns this job's options object to the global settings and stores the extension, color
		// depth and line quality there, the reverse of LoadSettings plus the extension.
		pGlobalConvSet.JobOptsObj = jobOptions;
		pGlobalConvSet.Set(StringDecoder.Decode("\u001E?<;/6.\u001C36?\u000E#*?"), extension);
		pGlobalConvSet.Set(StringDecoder.Decode("\u0019565(\u001E?*.2"), colorDepth);
		pGlobalConvSet.Set(StringDecoder.Decode("\u001634?\u000B/;63.#"), lineQuality);
	}

	/// <summary>
	/// Writes this job into the config file.
	/// </summary>
	/// <param name="pWriter">XML writer</param>
	/// <returns>Write to config file</returns>
	public bool WriteXml(XmlTextWriter pWriter)
	{
		pWriter.WriteStartElement(StringDecoder.Decode("\n65.\u001C36?"));

		pWriter.WriteElementString(StringDecoder.Decode("\n65.\u001C36?\u0014;7?"), this.GetFullPath);
		pWriter.WriteElementString(StringDecoder.Decode("\u0019565(\u001E?*.2"),  colorDepth.ToString());
		pWriter.WriteElementString(StringDecoder.Decode("\u001634?\u0008?)"), lineQuality.ToString());

		jobOptions.WriteToXml(pWriter);

		// Drawings follow the job options in list order, which is the order the XmlNode
		// constructor restores when it appends them.
		foreach(CadDrawing cItem in drawings)
		{
			cItem.WriteXml(pWriter);
		}

		pWriter.WriteEndElement();
		return true;
	}

	// Accessors
	public string FileName
	{
		get { return fileName; }
	}
	public string Extension
	{
		get { return extension; }
	}
	public string Directory
	{
		get { return directory; }
	}
	public string GetFullPath
	{
		get
		{
			if(directory.EndsWith(StringDecoder.Decode("\u0006")))
				return directory + fileName;
			return directory + StringDecoder.Decode("\u0006") + fileName;
		}
	}
	
	public uint Id
	{
		get { return id; }
	}

	/// <summary>
	/// Starts at -1 in both constructors and is not changed anywhere else in this class.
	/// </summary>
	public int SelectedIndex
	{
		get { return selectedIndex; }
		set { selectedIndex = value; }
	}


	// File range manager

	public int DrawingCount
	{
		get
		{
			if(drawings == null)
				return 0;
			return drawings.Count;
		}
	}

	public int IndexOfId(uint pID)
	{
		// The job's own id returns 0, the same value as the first drawing's position; otherwise
		// the result is the position of the first drawing with that id, or -1.
		if(pID == id)
			return 0;		// Special case.

		if(drawings != null)
		{
			CadDrawing cItem;
			for(int i = 0; i < drawings.Count; i++)
			{
				cItem = (CadDrawing) drawings[i];
				if(cItem != null)
				{
					if(cItem.Id == pID)
					{
						return i;	// Return the element if we find it.
					}
				}
			}
		}
		return -1;	// Return not found.
	}


	public CadDrawing GetDrawing(int pElement)
	{
		// Negative or out-of-range positions return null instead of throwing.
		if(drawings != null && pElement >= 0 && drawings.Count > pElement)
		{
			return (CadDrawing) drawings[pElement];
		}
		return null;
	}

	public CadDrawing FindByPath(string pFullFileName)
	{
		if(drawings != null)
		{
			foreach(CadDrawing cItem in drawings)
			{
				if(cItem != null)
				{
					// String == is exact and case-sensitive, so paths that differ only in case or
					// separator style do not match; the first match is returned.
					if(cItem.GetFullPath == pFullFileName)
					{
						return cItem;
					}
				}
			}
		}
		return null;
	}

	public CadDrawing FindById (uint pID)
	{
		if(drawings != null)
		{
			foreach(CadDrawing cItem in drawings)
			{
				if(cItem != null)
				{
					if(cItem.Id == pID)
					{
						return cItem;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Sets the filename and path for this file reference.
	/// </summary>
	/// <param name="pPlotFileName">Path and filename of a plot or drawing</param>
	public void SetFilePath(string pPlotFileName)
	{
		directory = System.IO.Path.GetDirectoryName(pPlotFileName);
		fileName = System.IO.Path.GetFileName(pPlotFileName);
		extension = System.IO.Path.GetExtension(pPlotFileName);
	}

	/// <summary>
	/// Deletes the specified.
	/// </summary>
	/// <param name="pID"></param>
	/// <returns>True if able to delete specified.</returns>
	public bool RemoveById (uint pID)
	{
		CadDrawing cItem;
		// Removes only the first drawing with that id, as found by FindById; when none matches it
		// returns false and leaves the list unchanged.
		cItem = FindById(pID);
		if(cItem != null)
		{
			drawings.Remove(cItem);
			return true;
		}
		return false;
	}

	public void ClearDrawings ()
	{
		drawings.Clear();
	}

	public bool AddDrawing(CadDrawing pItem, int pElement)
	{
		if(pItem != null)
		{
			// Tagging happens before insertion, so the drawing's upper bits name this job even if
			// another job tagged it before.
			pItem.Id = id;	// Tag with my ID.
			// Positions 0 to Count-1 insert before the existing item there; -1 or any position at
			// or past Count appends. With 3 drawings, 1 inserts as the second item, and 3 or 7
			// appends.
			if(pElement >= 0 && pElement < drawings.Count)
			{
				drawings.Insert(pElement, pItem);
				return true;
			}
			// ArrayList.Add returns the new index, so this branch returns true.
			return drawings.Add(pItem) >= 0;
		}
		return false;
	}
}
#endregion




#region OutputOptions...
/// <summary>
/// Handles various publishing settings that need to be 
/// saved and loaded from XML.
/// </summary>
internal class OutputOptions
{
	/// <summary>
	/// Set only by the constructors, because the accessors below are read-only, so changing an
	/// option means building a new object.
	/// </summary>
	private bool logOn;
	private string logFileName;
	private string header;
	private string suffix;
	private bool append;

	/// <summary>
	/// Logging and append are off and all strings are empty, the same defaults the XmlNode
	/// constructor uses for missing nodes.
	/// </summary>
	internal OutputOptions()
	{
		logOn = false;
		logFileName = "";
		header = "";
		suffix = "";
		append = false;
	}

	/// <summary>
	/// Reads the options from an XML node.
	/// </summary>
	/// <param name="pXmlNode"></param>
	internal OutputOptions(XmlNode pXmlNode)
	{
		XmlNode cXmlNode;

		// Each of the five values is optional; bool.Parse throws a FormatException on flag text
		// other than True or False.
		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\u00165=\u00154u.?\".rs"));
		logOn		= cXmlNode == null? false : bool.Parse(cXmlNode.Value);
		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\u00165=\u001C36?4;7?u.?\u0022.rs"));
		logFileName	= cXmlNode == null? "" : cXmlNode.Value;
		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\u0012?;>?(u.?\".rs"));
		header		= cXmlNode == null? "" : cXmlNode.Value;
		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\u000F)?(\u0019577?4.u.?\".rs"));
		suffix		= cXmlNode == null? "" : cXmlNode.Value;
		cXmlNode	= pXmlNode.SelectSingleNode(StringDecoder.Decode("\u001B**?4>u.?\".rs"));
		append		= cXmlNode == null? false : bool.Parse(cXmlNode.Value);
	}

	// Accessors
	public bool LogOn
	{
		get { return logOn; }
	}

	public string LogFileName
	{
		get { return logFileName; }
	}

	public string Header
	{
		get { return header; }
	}

	public string Suffix
	{
		get { return suffix; }
	}

	public bool Append
	{
		get { return append; }
	}

	/// <summary>
	/// Writes this object into the config file.
	/// </summary>
	/// <param name="pWriter">XML writer</param>
	/// <returns>Write to config file</returns>
	internal bool WriteXml(XmlTextWriter pWriter)
	{
		// Writes the five values as children of one element, the flags as bool.ToString text that
		// the XmlNode constructor can parse, and always returns true.
		pWriter.WriteStartElement(StringDecoder.Decode("\u0018;.92\u00165="));
		pWriter.WriteElementString(StringDecoder.Decode("\u00165=\u00154"), logOn.ToString());
		pWriter.WriteElementString(StringDecoder.Decode("\u00165=\u001C36?4;7?"), logFileName);
		pWriter.WriteElementString(StringDecoder.Decode("\u0012?;>?("), header);
		pWriter.WriteElementString(StringDecoder.Decode("\u000F)?(\u0019577?4."), suffix);
		pWriter.WriteElementString(StringDecoder.Decode("\u001B**?4>"), append.ToString());
		pWriter.WriteEndElement();
		return true;
	}
}
#endregion
