/*
 * Connects a Word document's page layout to the plug-in's named settings. It reads a section's
 * size, orientation, margins and gutter into those settings, and keeps the user's choice of
 * native, custom or global setup in the document. It also pushes the settings back to Word and the
 * printer before a job. Initialize must run before ApplyNativePageSetup, because it fills the
 * printer media list that the native-size branch searches. ReadNativePageSetup records the
 * section's original paper size, orientation and dimensions, which RestoreSavedPageSetup later
 * writes back after ApplyNativePageSetup has changed them. Update writes the current selection
 * into the document and saves custom or global settings, depending on the chosen type.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

using Microsoft.Win32;
using Word = Microsoft.Office.Interop.Word;
using Mirilix.SDK;

public class WordPageSetup : APageSetup {

   //save/restore props
   private int iOrientation;
   /// <summary>
   /// Word paper-size value, stored as an int, captured by ReadNativePageSetup;
   /// RestoreSavedPageSetup writes it back only if the section now differs. It stays 0 until a
   /// native read happens.
   /// </summary>
   private int iPageSizeType;
   /// <summary>
   /// Raw section width in points as Word reported it, before the portrait normalization applied to
   /// the PaperWidth setting; restored only when the saved paper size is custom.
   /// </summary>
   private float fWidth;
   private float fHeight;
   /// <summary>
   /// One-based section number that Initialize and the InitCustomPageSetup fallback read from; it
   /// starts at 1. Values outside the document's sections, or any value in a single-section
   /// document, make the readers use the document-level PageSetup instead.
   /// </summary>
   private int iSection;
   

   //paper media
   private ArrayList listMedia;

   //
   //	Variables
   //
   private RegistryKey regKey;
   /// <summary>
   /// When true, Initialize keeps the setup type already chosen instead of reading it from the
   /// document. Only the two-argument Initialize sets it, and nothing after the constructor resets
   /// it, so later Initialize calls also skip the stored selection.
   /// </summary>
   private bool bIsLoadDefault;

   //
   //	Constructor
   //
   public WordPageSetup()
   {
      bIsLoadDefault = false;
      regKey = null;
      fHeight = 0;
      fWidth = 0;
      iSection = 1;
      listMedia = null;
   }

   internal int GetSectionIndex()
   {
      // Not range-checked; the readers that use it apply their own section-range fallback.
      return iSection;
   }

   internal void SetSectionIndex(int section)
   {
      iSection = section;
   }


   //
   //	Functions
   //
   #region Overrides
   /// <summary>
   /// initialze the sheetsel Page Setup with the current native page setup
   /// return: true if the page setup was initialized
   /// </summary>
   public override bool Initialize(ANativeDoc pNativeDoc)
   {
      bool retval = false;
      try
      {
         // Cleared first so that a throw anywhere below leaves the object reported as not
         // initialized.
         m_bIsInitialed = false;
         // Global setups must be loaded before the global branch below looks up names in them.
         this.LoadGlobalPageSetups(pNativeDoc);

			WordNativeDoc wordDoc = (WordNativeDoc)pNativeDoc;
			
         // Reads the PltSel data stored in the document, which sets m_epbPageSetupType and
         // possibly GlobalPageSetupSelected. It is skipped when the two-argument overload has
         // already fixed the type.
         if (!bIsLoadDefault)
            this.InitValuableProperties(wordDoc);
         
         //
         // get the physical media list from the printer
         //
         listMedia = PushbuttonPub.GetPrinterForms();

         // The same list is kept in listMedia for the fuzzy media match in ApplyNativePageSetup.
         this.Set("Medias", listMedia);

         //
         // get the measure mode
         //
         Word.WdMeasurementUnits unit = wordDoc.GetWordDocument().Application.Options.MeasurementUnit;
         // A measurement unit outside these five cases leaves any earlier NativeUnit value in
         // place.
         switch(unit)
         {    
            case Word.WdMeasurementUnits.wdInches:
               this.Set("NativeUnit", 0); // Inches
               break;
            case Word.WdMeasurementUnits.wdCentimeters:
               this.Set("NativeUnit", 4); // Centimeters
               break;
            case Word.WdMeasurementUnits.wdMillimeters:
               this.Set("NativeUnit", 3); // Millimeters
               break;
            case Word.WdMeasurementUnits.wdPoints:
               this.Set("NativeUnit", 2); // Points
               break;
            case Word.WdMeasurementUnits.wdPicas:
               this.Set("NativeUnit", 1); // Picas
               break;
         }

         //
         // load the page setup
         //
         switch (m_epbPageSetupType)
         {
            case pbPageSetupTypeEnu.pbNativePageSetup:
               // Native mode reads the configured section, not always the first.
               m_bIsInitialed = ReadNativePageSetup(wordDoc, iSection);
               this.Set("UsePageSetup", "0");
               break;
            case pbPageSetupTypeEnu.pbCustomPageSetup:
               m_bIsInitialed = InitCustomPageSetup(wordDoc);
               this.Set("UsePageSetup", "1");
               break;
            case pbPageSetupTypeEnu.pbGlobalPageSetup:
               // A missing, empty or unknown name falls back to the setup named "Global".
               string name = this.GetString("GlobalPageSetupSelected");
               if (name == null || name == "" || !this.ContainsGlobalPageSetup(name))
                  name = "Global";
               m_bIsInitialed = base.GetGlobalPageSetup(name);
               
               if (m_bIsInitialed)
               {
                  this.Set("GlobalPageSetupSelected", name);
                  this.Set("UsePageSetup", "2");
               }
               else
               {
                  // If even the chosen global setup cannot be loaded, settings come from section 1
                  // and the UI selection becomes native. m_epbPageSetupType is still global here,
                  // so a later Update re-derives the type from the "0" written next.
                  m_bIsInitialed = this.ReadNativePageSetup(wordDoc, 1);
                  this.Set("UsePageSetup", "0");
               }
               break;
         }
         // Runs after whichever branch was taken, so derived settings reflect the values just
         // loaded.
         this.UpdateSettings();
         retval = m_bIsInitialed;
      }
      catch (Exception ex)
      {
         PushbuttonPub.log.Err("BbPbPlusWord.WordPageSetupInitialize()", null, ex);
         // Any exception, including a failed cast of pNativeDoc, reports the page setup as not
         // initialized.
         retval = false;
      }
      return retval;
   }

   public override bool InitalizeGlobal(ANativeDoc pNativeDoc, string pName)
   {
      this.LoadGlobalPageSetups(pNativeDoc);

      // The type and UI selection switch to global only after the named setup loads. On failure
      // nothing is changed and UpdateSettings is not called.
      if (base.GetGlobalPageSetup(pName))
      {
         m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
         this.Set("UsePageSetup", "2");
         this.Set("GlobalPageSetupSelected", pName);
         this.UpdateSettings();
         return true;
      }
      else return false;
   }

   /// <summary>
   /// Initialize page setup to plot type specified
   /// </summary>
   /// <param name="pNativeDoc"></param>
   /// <param name="pPageSetupTypeEnu"></param>
	public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupTypeEnu)
	{
		// The type is preset and the default flag set so that Initialize does not replace the type
		// with the one stored in the document. The result is true only if Initialize succeeded and
		// the type is still the one requested.
		m_epbPageSetupType = pPageSetupTypeEnu;
		bIsLoadDefault = true;
		m_bIsInitialed = this.Initialize(pNativeDoc) && 
							  (m_epbPageSetupType == pPageSetupTypeEnu);
		return m_bIsInitialed;
	}

   public override string NativePageSetupName
   {
      get { return "Native (Word)"; }
   }

   public override string GlobalXMLFileName
   {
      get { return "Word.plugin.xml"; }
   }

   /// <summary>
   /// Not implemented
   /// </summary>
   public override void Restore() { }

   /// <summary>
   /// Not implemented
   /// </summary>
   /// <param name="pMedia"></param>
   public override void SetMedia(Mirilix.SDK.Media pMedia){ }

   public override string ToString() { return base.ToString(); }
   
   /// <summary>
   /// Update the page setup from Controls
   /// </summary>
   protected override bool Update(ANativeDoc pNativeDoc)
   {
      bool val = false;
      // The cast throws if a non-Word document is passed; unlike Initialize, there is no catch
      // here.
      WordNativeDoc wordDoc = (WordNativeDoc)pNativeDoc;
      // Re-derives the setup type from the current "UsePageSetup" value and stores the selection
      // in the document, so the switch below acts on the user's latest choice.
      this.UsePageSetup(wordDoc);
      switch (m_epbPageSetupType)
      {
         case pbPageSetupTypeEnu.pbCustomPageSetup:
            val = SaveCustomPageSetup(wordDoc);
            break;
         case pbPageSetupTypeEnu.pbGlobalPageSetup:
            // The settings currently being edited are copied into the global collection, and the
            // whole collection is then saved.
            this.SetGlobalPageSetup(m_sCurrentPageSetup);
            val = this.SaveGlobalPageSetups(pNativeDoc);
            break;
         case pbPageSetupTypeEnu.pbNativePageSetup:
				// Native mode has nothing to store beyond the PltSel selection already written
				// above.
				val = true;
            break;
      }
      UpdateSettings();
      return val;
   }

   protected override ArrayList PersistantList
   {
      get
      {
         // A new list is built on each call. Its 15 keys match, in order, slots 1 to 15 that
         // SaveCustomPageSetup writes and InitCustomPageSetup reads.
         ArrayList list = new ArrayList();
         list.Add("PaperMarginTop");
         list.Add("PaperMarginBottom");
         list.Add("PaperMarginLeft");
         list.Add("PaperMarginRight");
         list.Add("UseStandardMargins");
         list.Add("PaperGutter");
         list.Add("PaterGutterPosition");
         list.Add("PageOrientation");
         list.Add("PlotSizeType");
         list.Add("MediaName");
         list.Add("PaperWidth");
         list.Add("PaperHeight");
         list.Add("Units");
         list.Add("PaperScaleType");
         list.Add("DrawingColor");
         return list;
      }
   }

   #endregion

   #region Private Functions

   #region Persistant Settings

   /// <summary>
   /// Load the page setup type stored in the native document
   /// </summary>
   /// <param name="doc"></param>
   private void InitValuableProperties(WordNativeDoc doc)
   {
      if (doc != null)
      {
         // Element 0 holds the mode: "0" means native, "2" means global, and any other value means
         // custom. Element 1 optionally names the global setup; for example, {"2"} alone selects
         // the setup named "Global".
         string[] plotSelection = doc.GetNativeData("PltSel");
         if (plotSelection != null)
         {
            string temp = plotSelection[0];
            this.Set("UsePageSetup", temp);
            if (temp == "0")
               m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
            else if (temp == "2")
            {
               m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
               string name = "Global";
               if (plotSelection.Length > 1)
               {
                  name = plotSelection[1];
               }
               this.Set("GlobalPageSetupSelected", name);
            }
            else
               m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
         }
         else
            this.InitWithDefault();
      }
      else
         m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
   }

   private void UsePageSetup(WordNativeDoc doc)
   {
      if (doc != null)
      {
         // Always writes two elements, with the global name in slot 1 even in native or custom
         // mode, so that InitValuableProperties can read it back.
         string[] plotSelection = new string[2];
         string temp = this.GetString("UsePageSetup");
         string name = this.GetString("GlobalPageSetupSelected");
         if (temp == "0")
            m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
         else if (temp == "2")
            m_epbPageSetupType = pbPageSetupTypeEnu.pbGlobalPageSetup;
         else
            m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
         plotSelection[0] = temp;
         plotSelection[1] = name;
         doc.SetNativeData("PltSel", plotSelection);
      }
   }

   #endregion

   /// <summary>
   /// save a Custom Page Setup to the native doc
   /// return: true if successful
   /// false on exception
   /// </summary>
   private bool SaveCustomPageSetup(WordNativeDoc pNativeDoc)
   {
      try
      {
         this.m_epbPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
         // Slot 0 is left empty and slots 1 to 15 hold the settings in a fixed order.
         // InitCustomPageSetup reads them back by index and rejects arrays shorter than 16, so
         // reordering or inserting keys here breaks documents already saved.
         string[] settings = new string[16];
         settings[0] = "";
         settings[1] = this.GetString("PaperMarginTop");
         settings[2] = this.GetString("PaperMarginBottom");
         settings[3] = this.GetString("PaperMarginLeft");
         settings[4] = this.GetString("PaperMarginRight");
         settings[5] = this.GetString("UseStandardMargins");
         settings[6] = this.GetString("PaperGutter");
         settings[7] = this.GetString("PaterGutterPosition");
         settings[8] = this.GetString("PageOrientation");
         settings[9] = this.GetString("PlotSizeType");
         settings[10] = this.GetString("MediaName");
         settings[11] = this.GetString("PaperWidth");
         settings[12] = this.GetString("PaperHeight");
         settings[13] = this.GetString("Units");
         settings[14] = this.GetString("PaperScaleType");
         settings[15] = this.GetString("DrawingColor");
         pNativeDoc.SetNativeData("Plots", settings);
         return true;
      }
      catch (Exception ex)
      {
         PushbuttonPub.log.Err("BbPbPlusWord.WordPageSetupSaveCustomPageSetup()", null, ex);
         return false;
      }
   }
   /// <summary>
   /// Apply the Page Setup to the Native Document and the job options
   /// </summary>
   /// <param name="pNativeDoc">The document to apply the Page Setup to</param>
   /// <param name="pageno">What section to apply the page setup to</param>
   /// <returns>0</returns>
   public int ApplyNativePageSetup(WordNativeDoc pNativeDoc, Int32 pageno, bool pbRefresh, double pdWidthPost, JobOpts mJobOpts)
   {
      try
      {
         // Paired with the End call in the finally block, which runs on every exit path.
         PushbuttonPub.log.Begin("BbPbPlusWord.WordPageSetupSaveNativePageSetup()");

         double width = 0;
         double height = 0;

         double top = 0;
         double bottom = 0;
         double left = 0;
         double right = 0;

         int color = 0;
			int scale = 0;
			WordPlugin plugin = (WordPlugin)pNativeDoc.Plugin;
			Word.Application app = (Word.Application)plugin.NativeApp;
			Word._Document doc = pNativeDoc.GetWordDocument();
			Word.PageSetup pageSetup;
			// A specific section is used only when pageno is inside 1..Count and the document has
			// more than one section; otherwise the document-wide PageSetup is edited.
			if (pageno >= 1 && pageno <= doc.Sections.Count && doc.Sections.Count != 1)
			{
			  pageSetup = doc.Sections[pageno].PageSetup;
			}
			else
			{
			   pageSetup = doc.PageSetup;
			}
			
			PushbuttonPub.log.Debug(null, "Aquired PageSetup Object");

			try
			{
			   width = this.GetDouble("PaperWidth");
			   height = this.GetDouble("PaperHeight");


			   top = this.GetDouble("PaperMarginTop");
			   bottom = this.GetDouble("PaperMarginBottom");

			   left = this.GetDouble("PaperMarginLeft");
			   right = this.GetDouble("PaperMarginRight");

			   color = this.GetInt("DrawingColor");
			   // A DrawingColor of 3 is passed to the printer calls as 1, and every other value as
			   // 2.
			   if (color == 3)
				  color = 1;
			   else
				  color = 2;


				//use the user input to make printer settings
				scale = (int)this.GetInt("PaperScaleType");

				 Word.WdOrientation oldorient = pageSetup.Orientation;
				int printerOrientation;
				// The printer orientation code comes from the section's current orientation, not
				// the requested one: 0 for portrait, 3 for anything else.
				if (oldorient == Word.WdOrientation.wdOrientPortrait)
				{
				   printerOrientation = 0;
				}
				else
				{
				   printerOrientation = 3;
				}
				Word.WdOrientation orientationToSet = (Word.WdOrientation)this.GetInt("PageOrientation");
				// With scale type 1, landscape is expressed through dimensions. The width and
				// height are swapped and the page is forced to portrait, so a 612×792 request in
				// landscape becomes a 792-wide, 612-high portrait page with job Orient 0.
				if (scale == 1)
				{
					if (orientationToSet == Word.WdOrientation.wdOrientLandscape )
					{
						double tempWidth = width;
						width = height;
						height = tempWidth;
					}
					PushbuttonPub.SetPrinterPageSizeEx(width, height, 0, 1200, color);
					// this forces word to notice the printer settings are messed with
					System.Windows.Forms.Application.DoEvents();
					// The paper size is set before the explicit width and height, so the section
					// ends up with the explicit dimensions.
					pageSetup.PaperSize = Word.WdPaperSize.wdPaperLetter;
					pageSetup.PageWidth = (float)width;
					pageSetup.PageHeight = (float)height;
					pageSetup.Orientation = Word.WdOrientation.wdOrientPortrait;
					mJobOpts.Orient = 0;
					mJobOpts.Width = width;
					mJobOpts.Height = height;
				}
				else if (this.IsNativePageSizeUsed())
				{
				   // Uses the section's own size. It is first normalized so that width is the
				   // shorter side, then swapped back if the section was landscape; for example, a
				   // landscape 792×612 section yields a job width of 792 and a height of 612.
				   PushbuttonPub.log.Debug(null, "Using Native PageSize");

					float nativeHeight = (float)pageSetup.PageHeight;
					float nativeWidth = (float)pageSetup.PageWidth;
				   //NATIVE HEIGHT AND WIDTH
				   if (nativeWidth > nativeHeight)
				   {
					  height = nativeWidth;
					  width = nativeHeight;
				   }
				   else
				   {
					  height = nativeHeight;
					  width = nativeWidth;
				   }
				   if (oldorient == Word.WdOrientation.wdOrientLandscape)
				   {
					  double tempWidth = width;
					  width = height;
					  height = tempWidth;
				   }
				   mJobOpts.Orient = printerOrientation;
				   mJobOpts.Width = width;
				   mJobOpts.Height = height;
				   
				   // PERFORM A FUZZY SEARCH FOR A CORRECT MEDIA SIZE.
					bool found = false;
					 // listMedia is filled by Initialize; if it is null, this loop throws, and the
					 // inner catch logs the error and skips margins and gutter. Media sizes are
					 // multiplied by 72 and accepted within 2 units in either orientation, so a
					 // media entry of 8.5×11 matches a 612×792 page.
					 foreach(Mirilix.SDK.Media item in listMedia)
					 {
						double mediaWidth  = 72d*item.Width;
						double mediaHeight = 72d*item.Height;
						if ((Math.Abs(height - mediaHeight) < 2d && Math.Abs(width - mediaWidth) < 2d) ||
							 (Math.Abs(height - mediaWidth) < 2d && Math.Abs(width - mediaHeight) < 2d))
					   {
						  found = true;
						  break;
					   }
					}

				   // With a match, only the drawing color is sent and the printer's paper is left
				   // alone. Without one, a custom printer page size is set instead.
				   if (found)
				   {
					  PushbuttonPub.log.Debug(null, "Found Matching Media");
					  PushbuttonPub.SetDrawingColor(color);
				   }
				   else
				   {
					  // WORKS BETTER THAN SetPrinterPageSize
					  PushbuttonPub.log.Debug(null, "Matching Media NOT Found");
					  PushbuttonPub.SetPrinterPageSizeEx(width, height, 0, 1200, color);
				   }
				   System.Windows.Forms.Application.DoEvents();
				}
				else
				{
					PushbuttonPub.log.Debug(null, "NOT Using Native PageSize");
					// Stored sizes are portrait-normalized, so they are swapped when the requested
					// orientation differs from the section's current one. For example, a portrait
					// section with a landscape request turns 612×792 into 792×612.
					if (oldorient != orientationToSet)
					{
						double tempWidth = width;
						width = height;
						height = tempWidth;
					}
				   // WORKS BETTER THAN SetPrinterPageSize
				   mJobOpts.Orient = printerOrientation;
				   mJobOpts.Width = width;
				   mJobOpts.Height = height;
				   PushbuttonPub.SetPrinterPageSizeEx(width, height, 0, 1200, color);
				   // this forces word to notice the printer settings are messed with
				   System.Windows.Forms.Application.DoEvents();

				  System.Threading.Thread.Sleep(2000);
				}
				// Stored margins are written only when standard margins are off; otherwise Word's
				// existing margins stay.
				if (this.GetBool("UseStandardMargins") == false)
				{
				   //tweak the page sizes to have the extra space after the margins set
					if (width > pageSetup.LeftMargin + pageSetup.RightMargin)
				   {
						pageSetup.LeftMargin = (float)left;
						pageSetup.RightMargin = (float)right;
					}
				   else
				   {
						pageSetup.LeftMargin = (float)left;
						pageSetup.RightMargin = (float)right;
				   }

				   if (height > pageSetup.TopMargin + pageSetup.BottomMargin)
				   {
						pageSetup.TopMargin = (float)top;
						pageSetup.BottomMargin = (float)bottom;
				   }
				   else
				   {
						pageSetup.BottomMargin = (float)bottom;
						pageSetup.TopMargin = (float)top;
				   }
				   PushbuttonPub.log.Debug(null, "Margins Set");

				}

				// The gutter width is always applied. The position changes only for "Left",
				// "Right" or "Top", so any other string, such as "Error" from ReadNativePageSetup,
				// leaves Word's current position.
				pageSetup.Gutter = (float)this.GetDouble("PaperGutter");

				String guttertype = this.GetString("PaterGutterPosition");

				switch (guttertype)
				{
						case "Left":
							pageSetup.GutterPos = Word.WdGutterStyle.wdGutterPosLeft;
							break;
						case "Right":
							pageSetup.GutterPos = Word.WdGutterStyle.wdGutterPosRight;
							break;
						case "Top":
							pageSetup.GutterPos = Word.WdGutterStyle.wdGutterPosTop;
							break;
				}
				PushbuttonPub.log.Debug(null, "Gutter Set");
			}
			catch (Exception ex)
			{
				// Errors in this block are logged and still return 0, like success, so callers
				// cannot tell the two apart by the return value.
				PushbuttonPub.log.Log(ex.Message);
			}
				return 0;
			}
         catch(Exception ex)
         {
            PushbuttonPub.log.Err(null, null, ex);
            return 0;
         }
         finally
         {
            PushbuttonPub.log.End();
         }
    }

    internal void RestoreSavedPageSetup(WordNativeDoc pNativeDoc, Int32 pageNo)
    {
		 try
		 {
			 // Undoes ApplyNativePageSetup using the values captured by the last
			 // ReadNativePageSetup, and picks the section by the same rule. Properties are written
			 // only when they differ, and the explicit width and height only when the saved paper
			 // size is custom. Any exception is swallowed.
			 Word._Document doc = pNativeDoc.GetWordDocument();
			 Word.PageSetup pageSetup;
			 if (pageNo >= 1 && pageNo <= doc.Sections.Count && doc.Sections.Count != 1)
			 {
				 pageSetup = doc.Sections[pageNo].PageSetup;
			 }
			 else
			 {
				 pageSetup = doc.PageSetup;
			 }

			 if ((int)pageSetup.PaperSize != iPageSizeType)
			 {
				 pageSetup.PaperSize = (Word.WdPaperSize)iPageSizeType;
			 }
			 if ((int)pageSetup.Orientation != iOrientation)
			 {
				 pageSetup.Orientation = (Word.WdOrientation)iOrientation;
			 }
			 if (iPageSizeType == (int)Word.WdPaperSize.wdPaperCustom)
			 {
				 pageSetup.PageHeight = fHeight;
				 pageSetup.PageWidth = fWidth;
			 }
		 }
		 catch (Exception)
		 {
		 }
	 }
    
    #region Exceptions

    //
    // Registry Section
    //
    private void GetRegistryValue(string str, string def)
    {
       string temp = null;
       try
       {
          // A value that exists but is not a string fails the cast, and the default is used
          // instead.
          temp = (string)regKey.GetValue(str, def);
       }
       catch(Exception)
       {
          temp = def; //when the stored value can't be read, keep the default
       }
       // Whatever string results is stored under the same name as the registry value.
       if (temp != null)
          this.Set(str, temp);
    }


    /// <summary>
    /// Initilize a page setup object with the custom page setup stored in the native document
    /// </summary>
    /// <returns>true if settings were gotten properly, false on error</returns>
    private bool InitCustomPageSetup(WordNativeDoc pNativeDoc)
    {
        try
        {
				string [] settings = pNativeDoc.GetNativeData("Plots");

				// A missing array, or one with fewer than 16 entries, is not treated as custom
				// data. In that case the settings are read from the configured section of the
				// document instead.
				if (settings != null && settings.Length >= 16)
				{
					this.Set("PaperMarginTop", settings[1]);
					this.Set("PaperMarginBottom", settings[2]);

					this.Set("PaperMarginLeft", settings[3]);

					this.Set("PaperMarginRight", settings[4]);
					this.Set("UseStandardMargins", settings[5]);
					this.Set("PaperGutter", settings[6]);

					this.Set("PaterGutterPosition", settings[7]);

					this.Set("PageOrientation", settings[8]);
					this.Set("PlotSizeType", settings[9]);
					this.Set("MediaName", settings[10]);

					this.Set("PaperWidth", settings[11]);

					this.Set("PaperHeight", settings[12]);
					this.Set("Units", settings[13]);
					this.Set("PaperScaleType", settings[14]);
					this.Set("DrawingColor", settings[15]);
				}
				else
					return this.ReadNativePageSetup(pNativeDoc, iSection);
				return true;
        }
        catch (Exception ex)
        {
            PushbuttonPub.log.Err("BbPbPlusWord.WordPageSetupGetCustomPageSetup()", null, ex);
            return false;
        }
	}

    /// <summary>
    /// return default settings for page setup object
    /// </summary>
    public override bool LoadDefaultGlobalPageSetup() 
    {
		try
		{
			// CreateSubKey opens the key or creates it. Each setting comes from the registry, or
			// from the default given here: a 612×792 page with 72 top and bottom margins and 90
			// side margins.
			regKey = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\Office\Word");
			if (regKey != null)
			{
				this.GetRegistryValue("PaperMarginTop", "72");
				this.GetRegistryValue("PaperMarginBottom", "72");

				this.GetRegistryValue("PaperMarginLeft", "90");

				this.GetRegistryValue("PaperMarginRight", "90");
				this.GetRegistryValue("UseStandardMargins", "0");
				this.GetRegistryValue("PaperGutter", "0");

				this.GetRegistryValue("PaterGutterPosition", "Left");

				this.GetRegistryValue("PageOrientation", "0");
				this.GetRegistryValue("PlotSizeType", "0");
				this.GetRegistryValue("MediaName", "MediaName");

				this.GetRegistryValue("PaperWidth", Convert.ToString(612));

				this.GetRegistryValue("PaperHeight", Convert.ToString(792));
				this.GetRegistryValue("Units", "0");
				this.GetRegistryValue("PaperScaleType", "0");
				this.GetRegistryValue("DrawingColor", "0");

				regKey.Close();
			}
				// Returns true even when the key could not be opened and no setting was loaded.
				return true;
			}
         catch(Exception ex)
         {
            PushbuttonPub.log.Err("BbPbPlusWord.WordPageSetupGetGlobalPageSetup()", null, ex);
            return false;
         }
	}

    /// <summary>
    /// Get a global page setup by name
    /// </summary>
    /// <param name="pName">Name of the global page setup</param>
    /// <returns>true on success, false on error</returns>
    public override bool GetGlobalPageSetup(string pName)
    {
        // Adds nothing to the base lookup.
        return base.GetGlobalPageSetup(pName);
    }

    /// <summary>
    /// Get Page Setup from the Native document
    /// </summary>
    /// <param name="pNativeDoc">Document to Get the Page Setup from</param>
    /// <param name="pageno">What Section to Get the Page Setup From</param>
    /// <returns>true on success, false on error</returns>
    internal bool ReadNativePageSetup(WordNativeDoc pNativeDoc, int pageno)
    {
        try
        {
				Word.Application app = (Word.Application)pNativeDoc.Plugin.NativeApp;
				Word._Document doc = pNativeDoc.GetWordDocument();
				Word.PageSetup pageSetup;
				if (pageno >= 1 && pageno <= doc.Sections.Count && doc.Sections.Count != 1)
				{
					pageSetup = doc.Sections[pageno].PageSetup;
				}
				else
				{
					pageSetup = doc.PageSetup;
				}
				
				// These four fields hold the section's original state for RestoreSavedPageSetup;
				// each call overwrites them.
				iOrientation = (int)pageSetup.Orientation;

				iPageSizeType = (int)pageSetup.PaperSize;

				fHeight = pageSetup.PageHeight;
				fWidth = pageSetup.PageWidth;

				// The stored size is portrait-normalized, with the larger side as the height. For
				// example, a landscape 792×612 section is stored as width 612, height 792 and
				// PageOrientation "1".
				if (fWidth > fHeight )
				{
				  this.Set("PaperHeight", (double)fWidth);
				  this.Set("PaperWidth", (double)fHeight);
				}
				else
				{
				  this.Set("PaperHeight", (double)fHeight);
				  this.Set("PaperWidth", (double)fWidth);
				}

				Word.WdOrientation pageOrientation = (Word.WdOrientation)iOrientation;
				switch (pageOrientation)
				{
					case Word.WdOrientation.wdOrientPortrait:
						this.Set("PageOrientation", "0");
						break;
					case Word.WdOrientation.wdOrientLandscape:
						this.Set("PageOrientation", "1");
						break;
					default:
						this.Set("PageOrientation", "0");
						PushbuttonPub.log.Log("", "Error settings page orientation");
						break;
				}

				// Fixed at false, so the branch below always copies the section's actual margins
				// and gutter.
				bool useMargins = false;

				this.Set("UseStandardMargins", useMargins);
				if (useMargins)
				{
				  this.Set("PaperMarginTop", "72");
				  this.Set("PaperMarginBottom", "72");

				  this.Set("PaperMarginLeft", "90");

				  this.Set("PaperMarginRight", "90");
				  this.Set("PaperGutter", "0");

				  this.Set("PaterGutterPosition", "Left");
				}
				else
				{
				  this.Set("PaperMarginTop", pageSetup.TopMargin.ToString());
				  this.Set("PaperMarginBottom", pageSetup.BottomMargin.ToString());

				  this.Set("PaperMarginLeft", pageSetup.LeftMargin.ToString());

				  this.Set("PaperMarginRight", pageSetup.RightMargin.ToString());

				  this.Set("PaperGutter", pageSetup.Gutter.ToString());

				  // The gutter position is read from the document-wide PageSetup, even when the
				  // margins came from a specific section.
				  Word.WdGutterStyle positon = doc.PageSetup.GutterPos;
					switch (positon)
					{
					  case Word.WdGutterStyle.wdGutterPosLeft:
						 this.Set("PaterGutterPosition", "Left");
						 break;
					  case Word.WdGutterStyle.wdGutterPosRight:
						 this.Set("PaterGutterPosition", "Right");
						 break;
					  case Word.WdGutterStyle.wdGutterPosTop:
						 this.Set("PaterGutterPosition", "Top");
						 break;
					  default:
						 this.Set("PaterGutterPosition", "Error");
						 PushbuttonPub.log.Log("", "Bad Gutter Position");
						 break;
					}
				}

				// Resetting these to 0 means that, after a native read, IsNativePageSizeUsed is
				// true and ApplyNativePageSetup takes its native-size branch.
				this.Set("Units", "0");

				this.Set("PaperScaleType", "0");
				this.Set("PlotSizeType", "0");

				return true;
			}
         catch(Exception ex)
         {
            PushbuttonPub.log.Err("BbPbPlusWord.WordPageSetupGetNativePageSetup()", null, ex);
            return false;
         }
    }

    private void SetRegistryValue(string str)
    {
       // Writes the current setting into regKey under the same name; null settings and write
       // errors are skipped.
       string temp = this.GetString(str);
       if (temp != null)
       {
          try
          {
             regKey.SetValue(str, temp);
          }
          catch (Exception)
          {
          }
       }
    }

    internal bool IsNativePageSizeUsed()
    {
        // Native mode always uses the document's size; otherwise a PlotSizeType of 0 means the
        // native size.
        if (m_epbPageSetupType == pbPageSetupTypeEnu.pbNativePageSetup) return true;

        int val = this.GetInt("PlotSizeType");
        return val == 0;
    }

    internal bool IsPageSizeChanged(WordNativeDoc pNativeDoc, int pageno)
    {
       Word._Document doc = pNativeDoc.GetWordDocument();
		 
		 // Despite the variable's name, this reads PaperScaleType; only the value 0 leads to a
		 // size comparison.
		 int orientationToSet = this.GetInt("PaperScaleType");
       if (orientationToSet == 0) // custom size
       {
          double width = this.GetDouble("PaperWidth");
          double height = this.GetDouble("PaperHeight");
          Word.WdOrientation originalOrientation = (Word.WdOrientation)this.GetInt("PageOrientation");
          if (originalOrientation == Microsoft.Office.Interop.Word.WdOrientation.wdOrientLandscape)
          {
             double temp = width;
             width = height;
             height = temp;
          }

          // The stored portrait-normalized size, swapped for landscape, is compared for exact
          // equality with the document-wide PageSetup. For example, 612×792 in portrait against a
          // 612×792 page returns false.
          if (width == doc.PageSetup.PageWidth && height == doc.PageSetup.PageHeight)
          {
             return false; // native since the settings match native size
          }
          else return true;
       }
       else return false; // page setup is printer following. uses the native page size.
    }

    internal void GetDocumentPaperSize(WordNativeDoc pNativeDoc, int pageno, out double width, out double height)
    {
		 Word._Document doc = pNativeDoc.GetWordDocument();
		 
		 Word.PageSetup pageSetup;
		 if (pageno >= 1 && pageno <= doc.Sections.Count && doc.Sections.Count != 1)
		 {
			 pageSetup = doc.Sections[pageno].PageSetup;
		 }
		 else
		 {
			 pageSetup = doc.PageSetup;
		 }

       // Returns the stored settings, not Word's own dimensions. Width and height are swapped when
       // the section's current orientation differs from the requested one, as in
       // ApplyNativePageSetup's non-native branch.
       width = this.GetDouble("PaperWidth");
       height = this.GetDouble("PaperHeight");
       Word.WdOrientation originalOrientation = pageSetup.Orientation;
       Word.WdOrientation desiredOrientation = (Word.WdOrientation)this.GetInt("PageOrientation");
       if (originalOrientation != desiredOrientation)
       {
          double temp = width;
          width = height;
          height = temp;
       }
    }

    #endregion

    #endregion
}
