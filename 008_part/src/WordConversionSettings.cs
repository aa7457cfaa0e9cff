/*
 * Loads and saves the Word plugin's conversion options, moving them between two registry keys
 * under HKEY_CURRENT_USER, the base class's settings store and a job-options object. The
 * constructor calls Reload, which reads each registry value with a default into the base store;
 * Update writes base values back to both keys and into the job options. The reg field is the key
 * the private SetValue overloads use, so each block opens it before those calls and closes it
 * after.
 */
using System;
using Microsoft.Win32;
using Mirilix.SDK;


public class WordConversionSettings:AConversionSettings
{
	private RegistryKey reg = null;

	public WordConversionSettings()
	{
		Reload();
	}

	/// <summary>
	/// Returns 0 on success and -1 when any step throws; a failure partway leaves earlier registry
	/// writes in place.
	/// </summary>
	public override int Update()
	{
		try
		{
			//Update internal data.
			base.UpdateSettings();

			//Get Plugin Registry
			reg = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office\\Word");
			
			//Write plugins values to the registry
			if (reg != null)
			{
				SetValue("TransferHyperlinks");
				SetValue("TransferFileProperties");
				SetValue("TransferBookmarks");
				SetValue("WhatToPlot");
				SetValue("EnableBookmarks");
				SetValue("IncludeModel");
				SetValue("UseLastFolder");
				SetValue("LastFolder");
				SetValue("PlotPages");

				reg.Close();
			}
			
			//Get Brew Registry
			string path = base.GetString("BrewRegPath");
			// The second key's path is itself a setting read from the base store.
			reg = Registry.CurrentUser.CreateSubKey(path);

			//Write plugins values to the registry
			if (reg != null)
			{
				SetValue("OpenInViewer");
				SetValue("LineQuality");
				SetValue("PromptForFileName");
				SetValue("DeleteTargetPs");
				SetValue("DefaultFileType");
				SetValue("ColorDepth");

				reg.Close();
			}
			
			//Write newer style values with job options
			m_oJobOpts.ImageCompression = base.GetInt("ImageCompType");	
			m_oJobOpts.JpegQuality = base.GetInt("ImageJpegQuality");
			m_oJobOpts.ImageResolution = base.GetInt("ImageResDPI");
			m_oJobOpts.ImageAliasingText = base.GetInt("ImageAliasText");
			m_oJobOpts.ImageAliasingGraphics = base.GetInt("ImageAliadGraphics");

			m_oJobOpts.LineMergeOn = base.GetBool("LineMergeOn");
			m_oJobOpts.BlendMode = base.GetInt("LineMergeBlendMode");
			m_oJobOpts.BlendAlpha = base.GetDouble("LineMergeAlpha");
		
			m_oJobOpts.Save();
		}
		catch(Exception pEx)
		{
			PushbuttonPub.log.Err("PbWord.WordConversionSettings.Update()", null, pEx);
			return -1;
		}

		//would be nice to have an out argument which return success of the save, not just failure.
		return 0;
	}

	public override void Restore()
	{
		try
		{
			base.RestoreSettings();
		}
		catch(Exception pEx)
		{
			PushbuttonPub.log.Err("PbWord.WordConversionSettings.Restore()", null, pEx);
			return;
		}			
	}		

	public override void Reload()
	{
		// There is no catch here, so any exception reaches the caller, including the constructor.
		base.Initialize("Word.plugin");

		//Get values from the registry
		reg = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office\\Word");
		if (reg != null)
		{
			SetValue("TransferHyperlinks", "1");
			SetValue("TransferFileProperties", "1");
			SetValue("TransferBookmarks", "1");
			SetValue("EnableBookmarks", "1");
			SetValue("WhatToPlot", "1");
			SetValue("IncludeModel", "1");
			SetValue("UseLastFolder", "");
			SetValue("LastFolder", "");
			SetValue("PlotPages", "1");
		
			reg.Close();
		}

		string path = base.GetString("BrewRegPath");
		reg = Registry.CurrentUser.CreateSubKey(path);

		if (reg != null)
		{
			SetValue("OpenInViewer", "1");
			SetValue("LineQuality", "0");
			SetValue("PromptForFileName", "1");
			SetValue("DeleteTargetPs", "1");
			SetValue("DefaultFileType", ".pdf");
			SetValue("ColorDepth", "4");
			
			reg.Close();
		}

		//Set base proxies
		base.Set("ImageCompType", m_oJobOpts.ImageCompression);
		base.Set("ImageJpegQuality", m_oJobOpts.JpegQuality);
		base.Set("ImageResDPI", m_oJobOpts.ImageResolution);
		base.Set("ImageAliasText", m_oJobOpts.ImageAliasingText);
		base.Set("ImageAliadGraphics", m_oJobOpts.ImageAliasingGraphics);
		
		base.Set("LineMergeOn", m_oJobOpts.LineMergeOn);
		base.Set("LineMergeBlendMode", m_oJobOpts.BlendMode);
		base.Set("LineMergeAlpha", m_oJobOpts.BlendAlpha);

		base.UpdateSettings();
	}

	/// <summary>
	/// A missing value yields pDefault, and a non-string value fails the cast and also falls back
	/// to pDefault. Only null is skipped, so empty-string defaults are still stored.
	/// </summary>
	private void SetValue(string pRegValue, object pDefault)
	{
		string val = null;
		try
		{
			val = (string)reg.GetValue(pRegValue, pDefault);
		}
		catch (Exception)
		{
			val = (string)pDefault;
		}

		if (val != null)
		{
			base.Set(pRegValue, val);
		}
	}

	/// <summary>
	/// Writes the base store's string to reg; null settings are skipped and write errors are
	/// ignored.
	/// </summary>
	private void SetValue(string pRegValue)
	{
		string setting = base.GetString(pRegValue);
		if (setting != null)
		{
			try
			{
				reg.SetValue(pRegValue, setting);
			}
			catch (Exception)
			{
			}
		}
	}

	//---------------------
	public static string ReadRegistryValue(string pRegValue, string pDefault)
	{
		// Opens the key read-only without creating it, so a missing key returns pDefault
		// unchanged.
		string val = pDefault;
		RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office\\Word");
		if (key != null)
		{
			val = (string)key.GetValue(pRegValue, pDefault);
			key.Close();
		}

		return val;
	}

	public static void WriteRegistryValue(string pRegValue, string pSetting)
	{
		// Creates the key if absent before writing the value as a string.
		RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office\\Word");
		if (key != null)
		{
			key.SetValue(pRegValue, pSetting);
			key.Close();
		}
	}
}
