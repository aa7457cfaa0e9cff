/*
 * Keeps per-user registry values and the renderer job options in step with the shared settings
 * store inherited from the base class. Reload (run by the constructor) reads two registry keys
 * into the store, using defaults for missing entries, and then copies the job options into it.
 * Update does the reverse: it writes the store back to the same keys and copies the renderer
 * entries into the job options before saving them. Both routines share m_oRegKey, so each key must
 * be opened before its values are read or written.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.SDK;

public class PptConversionSettings : AConversionSettings
{
    /// <summary>
    /// The key that ReadRegistryValue and WriteRegistryValue act on; it is reassigned and closed
    /// for each of the two keys in turn.
    /// </summary>
    RegistryKey m_oRegKey = null;

    public PptConversionSettings()
    {
        Reload();
    }

    /// <summary>
    /// Returns 0 on success; any exception is logged and gives -1, leaving any writes already done
    /// in place.
    /// </summary>
    public override int Update()
    {
        try
        {
            UpdateSettings();

            string s1 = "Software\\Mirilix Software\\Pushbutton PDF\\Office\\PowerPoint";
            // CreateSubKey opens the fixed key with write access, creating it if it is absent.
            m_oRegKey = Registry.CurrentUser.CreateSubKey(s1);
            if (m_oRegKey != null)
            {
                WriteRegistryValue("TransferHyperlinks");
                WriteRegistryValue("TransferFileProperties");
                WriteRegistryValue("TransferBookmarks");
                WriteRegistryValue("WhatToPlot");              
                WriteRegistryValue("UseLastFolder");
                WriteRegistryValue("LastFolder");
                m_oRegKey.Close();
            }

            // The second key's path is a store entry, so Initialize must have loaded it first.
            String s2 = (string)GetString("BrewRegPath");
            m_oRegKey = Registry.CurrentUser.CreateSubKey(s2);
            if (m_oRegKey != null)
            {
                WriteRegistryValue("OpenInViewer");
                WriteRegistryValue("LineQuality");
                WriteRegistryValue("PromptForFileName");
                WriteRegistryValue("DeleteTargetPs");
                WriteRegistryValue("DefaultFileType");
                WriteRegistryValue("ColorDepth");
                m_oRegKey.Close();
            }

            // These store names match the ones Reload fills from the job options, so values
            // round-trip under the same names.
            m_oJobOpts.ImageCompression = GetInt("ImageCompType");
            m_oJobOpts.JpegQuality = GetInt("ImageJpegQuality");
            m_oJobOpts.ImageResolution = GetInt("ImageResDPI");
            m_oJobOpts.ImageAliasingText = GetInt("ImageAliasText");
            m_oJobOpts.ImageAliasingGraphics = GetInt("ImageAliadGraphics");
            m_oJobOpts.LineMergeOn = GetBool("LineMergeOn");
            m_oJobOpts.BlendMode = GetInt("LineMergeBlendMode");
            m_oJobOpts.BlendAlpha = GetDouble("LineMergeAlpha");
            m_oJobOpts.Save();

        }
        catch (Exception Exc)
        {
            PushbuttonPub.log.Err("BelnoTia.PPTConversionSettingsUpdate()", null, Exc);
            return (-1);
        }

        return (0);
    }

    public override void Restore()
    {
        try
        {
            RestoreSettings();
        }
        catch (Exception Exc)
        {
            PushbuttonPub.log.Err("BelnoTia.PPTConversionSettingsRestore()", null, Exc);
        }
    }

    public override void Reload()
    {
        // Initialize runs first because it loads the store that the following reads and the
        // BrewRegPath lookup depend on.
        Initialize("PowerPoint.plugin");

        string s1 = "Software\\Mirilix Software\\Pushbutton PDF\\Office\\PowerPoint";
        m_oRegKey = Registry.CurrentUser.CreateSubKey(s1);
        if (m_oRegKey != null)
        {
            ReadRegistryValue("TransferHyperlinks", "1");
            ReadRegistryValue("TransferFileProperties", "1");
            ReadRegistryValue("TransferBookmarks", "1");
            ReadRegistryValue("WhatToPlot", "1");
            ReadRegistryValue("UseLastFolder", "");
            ReadRegistryValue("LastFolder", "");
            m_oRegKey.Close();
        }

        String s2 = (string)GetString("BrewRegPath");
        m_oRegKey = Registry.CurrentUser.CreateSubKey(s2);
        if (m_oRegKey != null)
        {
            ReadRegistryValue("OpenInViewer", "1");
            ReadRegistryValue("LineQuality", "0");
            ReadRegistryValue("PromptForFileName", "1");
            ReadRegistryValue("DeleteTargetPs", "1");
            ReadRegistryValue("DefaultFileType", ".pdf");
            ReadRegistryValue("ColorDepth", "4");
            m_oRegKey.Close();
        }

        // Image Renderer
        //
        Set("ImageCompType", m_oJobOpts.ImageCompression);
        Set("ImageJpegQuality", m_oJobOpts.JpegQuality);
        Set("ImageResDPI", m_oJobOpts.ImageResolution);
        Set("ImageAliasText", m_oJobOpts.ImageAliasingText);
        Set("ImageAliadGraphics", m_oJobOpts.ImageAliasingGraphics);
        Set("LineMergeOn", m_oJobOpts.LineMergeOn);
        Set("LineMergeBlendMode", m_oJobOpts.BlendMode);
        Set("LineMergeAlpha", m_oJobOpts.BlendAlpha);

        // Runs after the registry reads and Set calls, so it sees the merged values.
        UpdateSettings();
    }

    /// <summary>
    /// If the stored value is not a string, the cast throws and the default is used, so a
    /// non-string default would throw here.
    /// </summary>
    private void ReadRegistryValue(string property, Object defaultvalue)
    {
        string v = null;
        try
        {
            v = (string)m_oRegKey.GetValue(property, defaultvalue);
        }
        catch (Exception )
        {
            v = (string)defaultvalue;
        }

        // A null result leaves the existing store entry untouched.
        if (v != null) Set(property, v);
    }

    /// <summary>
    /// Needs m_oRegKey open; null entries are skipped and write failures are ignored.
    /// </summary>
    private void WriteRegistryValue(string property)
    {
        string v = (string)GetString(property);
        if (v != null)
        {
            try
            {
                m_oRegKey.SetValue(property, v);
            }
            catch (Exception)
            {
            }
        }
    }

    //  RegRead public stub for public use
    //
    //  in:     string  property to read
    //
    public static string RegRead(string s, string v)
    {
        string ret = "";

        // Read the registry value
        //
        string s1 = "Software\\Mirilix Software\\Pushbutton PDF\\Office\\PowerPoint";
        // OpenSubKey opens read-only and does not create the key; if the key is missing, the
        // method returns an empty string rather than v.
        RegistryKey key = Registry.CurrentUser.OpenSubKey(s1);
        if (key != null)
        {
            // v is returned only when the key exists but the named value does not.
            ret = (string)key.GetValue(s, v);
            key.Close();
        }

        return ret;
    }
    public static void RegWrite(string s, string v)
    {
        // Write out the registry value
        //
        string keyName = "Software\\Mirilix Software\\Pushbutton PDF\\Office\\PowerPoint";
        // Unlike RegRead, this creates the key when it is missing, so a write is never skipped.
        RegistryKey k = Registry.CurrentUser.CreateSubKey(keyName);
        if (k != null)
        {
            k.SetValue(s, v);
            k.Close();
        }
    }

}
