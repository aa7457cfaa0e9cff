using System;
using Microsoft.Win32;
using Mirilix.SDK;

// The Excel plug-in's conversion settings (what the "General Settings" tab 014 edits), kept in HKCU
public class ExcelConversionSettings : AConversionSettings
{
	RegistryKey m_oRegKey = null;

	public ExcelConversionSettings()
	{
		Reload();
	}

	public override int Update()
	{
		try
		{
			UpdateSettings();

			m_oRegKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office\\Excel");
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

			m_oRegKey = Registry.CurrentUser.CreateSubKey(GetString("BrewRegPath"));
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
			PushbuttonPub.log.Err("PbExcel.ExcelConversionSettings.Update()", null, Exc);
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
			PushbuttonPub.log.Err("PbExcel.ExcelConversionSettings.Restore()", null, Exc);
		}
	}

	public override void Reload()
	{
		Initialize("Excel.plugin");

		m_oRegKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Office\\Excel");
		if (m_oRegKey != null)
		{
			ReadRegistryValue("TransferHyperlinks", "1");
			ReadRegistryValue("TransferFileProperties", "1");
			ReadRegistryValue("TransferBookmarks", "1");
			ReadRegistryValue("WhatToPlot", "0");
			ReadRegistryValue("UseLastFolder", "");
			ReadRegistryValue("LastFolder", "");
			m_oRegKey.Close();
		}

		m_oRegKey = Registry.CurrentUser.CreateSubKey(GetString("BrewRegPath"));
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
		Set("ImageCompType", m_oJobOpts.ImageCompression);
		Set("ImageJpegQuality", m_oJobOpts.JpegQuality);
		Set("ImageResDPI", m_oJobOpts.ImageResolution);
		Set("ImageAliasText", m_oJobOpts.ImageAliasingText);
		Set("ImageAliadGraphics", m_oJobOpts.ImageAliasingGraphics);
		Set("LineMergeOn", m_oJobOpts.LineMergeOn);
		Set("LineMergeBlendMode", m_oJobOpts.BlendMode);
		Set("LineMergeAlpha", m_oJobOpts.BlendAlpha);

		UpdateSettings();
	}

	private void ReadRegistryValue(string property, object defaultvalue)
	{
		string v = null;
		try
		{
			v = (string)m_oRegKey.GetValue(property, defaultvalue);
		}
		catch (Exception)
		{
			v = (string)defaultvalue;
		}

		if (v != null) Set(property, v);
	}

	private void WriteRegistryValue(string property)
	{
		string v = GetString(property);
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
}
