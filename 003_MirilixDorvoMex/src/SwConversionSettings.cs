/*
 * Keeps conversion settings in step between the base settings store and two current-user registry
 * keys: a fixed SolidWorks subkey and a job-options key whose path is the store's "BrewRegPath"
 * value. Reload initializes the store from "SolidWorks.plugin", pulls each registry value in with
 * a default, copies image and line-merge job options into the store, then calls UpdateSettings.
 * Update goes the other way: base settings first, then store values written to both keys, then job
 * options set from the store and saved. Fetch and UpdateRegString both work on the shared key
 * field, so they only make sense while Reload or Update has that key open.
 */
using System;
using Mirilix.SDK;
using Microsoft.Win32;

namespace Mirilix.DorvoMex
{
    public class SwConversionSettings : AConversionSettings
    {
        public const string TRANSFER_HYPERLINKS = "TransferHyperlinks";
        public const string TRANSFER_FILE_PROPERTIES = "TransferFileProperties";
        public const string WHAT_TO_PLOT = "WhatToPlot";
        public const string USE_LAST_FOLDER = "UseLastFolder";
        public const string LAST_FOLDER = "LastFolder";
        public const string OPEN_IN_VIEWER = "OpenInViewer";
        public const string PROMPT_FILENAME = "PromptForFileName";
        public const string DELETE_PS = "DeleteTargetPs";
        public const string DUMMY_INCLUDE_MODEL_SPACE = "IncludeModel";
        public const string DEFAULT_DUMMY_INCLUDE_MODEL_SPACE = "1";

        /// <summary>
        /// Reassigned for each registry section and closed after it, so between calls it refers to
        /// a closed key and must not be used.
        /// </summary>
        private RegistryKey key = null;

        /// <summary>
        /// Runs Reload so the store holds registry values or their defaults from construction on.
        /// </summary>
        public SwConversionSettings()
        {
            Reload();
        }

        /// <summary>
        /// Returns 0 on success and -1 once any step throws; the exception is logged and every
        /// later step is skipped, including the job-options Save.
        /// </summary>
        public override int Update()
        {
            try
            {
                // Update base setting
                UpdateSettings();

                // Set the SolidWorks versions of the settings
                key = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\SolidWorks");
                // A null key skips only this section; the job-options part below still runs.
                if (key != null)
                {
                    UpdateRegString(TRANSFER_HYPERLINKS);
                    UpdateRegString(TRANSFER_FILE_PROPERTIES);
                    UpdateRegString(WHAT_TO_PLOT);
                    // "EnableBookmarks" has no constant but is read in Reload under the same name
                    // and key.
                    UpdateRegString("EnableBookmarks");
                    UpdateRegString(DUMMY_INCLUDE_MODEL_SPACE);
                    UpdateRegString(USE_LAST_FOLDER);
                    UpdateRegString(LAST_FOLDER);
                    key.Close();
                }

                // Update PDF job options
                String path = GetString("BrewRegPath");
                key = Registry.CurrentUser.CreateSubKey(path);
                if (key != null)
                {
                    UpdateRegString(OPEN_IN_VIEWER);
                    UpdateRegString("LineQuality");
                    UpdateRegString(PROMPT_FILENAME);
                    UpdateRegString(DELETE_PS);
                    UpdateRegString("DefaultFileType");
                    UpdateRegString("ColorDepth");
                    key.Close();
                }

                // Keys such as "ImageAliadGraphics" must match the names used by the Set calls in
                // Reload, or values stop round-tripping.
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
            catch (Exception e)
            {
                PushbuttonPub.log.Err("DorvoMex.SwConversionSettingsUpdate()", null, e);
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Unlike Update, failures are only logged; the caller gets no signal.
        /// </summary>
        public override void Restore()
        {
            try
            {
                RestoreSettings();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("DorvoMex.SwConversionSettingsRestore()", null, e);
            }
        }

        public override void Reload()
        {
            Initialize("SolidWorks.plugin");

            // Get the SolidWorks versions of the settings
            key = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\SolidWorks");
            if (key != null)
            {
                // Defaults apply when a value is absent; USE_LAST_FOLDER and LAST_FOLDER fall back
                // to an empty string, so the store always gets an entry.
                Fetch(TRANSFER_HYPERLINKS, "1");
                Fetch(TRANSFER_FILE_PROPERTIES, "1");
                Fetch("EnableBookmarks", "1");
                Fetch(WHAT_TO_PLOT, "0");
                Fetch(DUMMY_INCLUDE_MODEL_SPACE, DEFAULT_DUMMY_INCLUDE_MODEL_SPACE);
                Fetch(USE_LAST_FOLDER, "");
                Fetch(LAST_FOLDER, "");
                key.Close();
            }

            // Get the PDF job options
            String path = GetString("BrewRegPath");
            key = Registry.CurrentUser.CreateSubKey(path);
            if (key != null)
            {
                Fetch(OPEN_IN_VIEWER, "1");
                Fetch("LineQuality", "0");
                Fetch(PROMPT_FILENAME, "1");
                Fetch(DELETE_PS, "1");
                Fetch("DefaultFileType", ".pdf");
                Fetch("ColorDepth", "4");
                key.Close();
            }
            // Copies job options into the store, the reverse of the assignments in Update.
            Set("ImageCompType", m_oJobOpts.ImageCompression);
            Set("ImageJpegQuality", m_oJobOpts.JpegQuality);
            Set("ImageResDPI", m_oJobOpts.ImageResolution);
            Set("ImageAliasText", m_oJobOpts.ImageAliasingText);
            Set("ImageAliadGraphics", m_oJobOpts.ImageAliasingGraphics);
            Set("LineMergeOn", m_oJobOpts.LineMergeOn);
            Set("LineMergeBlendMode", m_oJobOpts.BlendMode);
            Set("LineMergeAlpha", m_oJobOpts.BlendAlpha);

            // Runs after every Set so all fetched and copied values are included.
            UpdateSettings();
        }

        private void Fetch(String pszKeyNameInReg, object pszDefaultValue)
        {
            string result = null;
            try
            {
                // A value stored as a non-string, for example a DWORD 8 under "ColorDepth", makes
                // the cast throw, so the catch falls back to the default "4".
                result = (string)key.GetValue(pszKeyNameInReg, pszDefaultValue);
            }
            catch (Exception)
            {
                result = (string)pszDefaultValue;
            }

            // Result is null only when the default itself is null; then the store entry is left
            // untouched.
            if (result != null)
            {
                Set(pszKeyNameInReg, result);
            }
        }

        private void UpdateRegString(String pszKeyNameInReg)
        {
            // A null store value leaves the registry value as it was, and write errors are
            // swallowed, so Update can still return 0.
            string result = GetString(pszKeyNameInReg);
            if (result != null)
            {
                try
                {
                    key.SetValue(pszKeyNameInReg, result);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Reads from the machine-wide key with OpenSubKey, which does not create it; pDefault is
        /// returned when the key or value is missing. A non-string value makes the cast throw, and
        /// that is not caught here.
        /// </summary>
        public static string GetGlobalSetting(String pKey, String pDefault)
        {
            String result = pDefault;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\SolidWorks");
            if (key != null)
            {
                result = (String)key.GetValue(pKey, pDefault);
                key.Close();
            }

            return result;
        }

        /// <summary>
        /// Writes machine-wide rather than per user, creating the key if needed; exceptions from
        /// the registry calls propagate to the caller.
        /// </summary>
        public static void SetGlobalSetting(String pKey, String pValue)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\SolidWorks");
            if (key != null)
            {
                key.SetValue(pKey, pValue);
                key.Close();
            }
        }

    }
}
