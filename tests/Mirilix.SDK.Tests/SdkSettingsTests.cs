using System;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Mirilix.SDK;
using Xunit;

public class SdkSettingsTests : IDisposable
{
	// the plug-ins' settings (Word, PowerPoint, SolidWorks) derive from AConversionSettings the same way
	class Settings : AConversionSettings
	{
	}

	private readonly string m_App = "SdkTest" + Guid.NewGuid().ToString("N") + ".plugin";

	public void Dispose()
	{
		Registry.CurrentUser.DeleteSubKeyTree(AConversionSettings.BREW_REG_ROOT + m_App, false);
	}

	private Settings NewSettings()
	{
		Settings s = new Settings();
		s.Initialize(m_App);
		return s;
	}

	[Fact]
	public void JobOptionsAreSavedUnderTheConverterRegistryPathAndReloaded()
	{
		Settings s = NewSettings();
		Assert.Equal("SOFTWARE\\Mirilix Software\\Brewery\\V45\\" + m_App, s.GetString("BrewRegPath"));
		s.JobOptsObj.ImageResolution = 150;
		s.JobOptsObj.LineMergeOn = true;
		s.JobOptsObj.BlendAlpha = 0.25;
		s.JobOptsObj.Save();

		JobOpts j = NewSettings().GetJobOptsCopy();
		Assert.Equal(150, j.ImageResolution);
		Assert.True(j.LineMergeOn);
		Assert.Equal(0.25, j.BlendAlpha);
	}

	[Fact]
	public void ValuesSurviveTheRegistryAsStringsAndRestoreUndoesEdits()
	{
		// as WordConversionSettings.Update/Reload: GetString into the registry, Set(string) back
		Settings s = NewSettings();
		s.Set("LineMergeOn", true);
		s.SetString("LineQuality", false);
		s.Set("ImageResDPI", 300);
		RegistryKey key = Registry.CurrentUser.CreateSubKey(s.GetString("BrewRegPath"));
		foreach (string name in new string[] { "LineMergeOn", "LineQuality", "ImageResDPI" })
			key.SetValue(name, s.GetString(name));

		Settings t = NewSettings();
		foreach (string name in new string[] { "LineMergeOn", "LineQuality", "ImageResDPI" })
			t.Set(name, (string)key.GetValue(name));
		key.Close();
		Assert.True(t.GetBool("LineMergeOn"));
		Assert.Equal(0, t.GetInt("LineQuality"));
		Assert.Equal(300, t.GetInt("ImageResDPI"));

		t.UpdateSettings();
		t.Set("LineMergeOn", false);
		t.Restore();
		Assert.True(t.GetBool("LineMergeOn"));
	}

	[Fact]
	public void PlotJobWritesAndReadsItsJobOptionsAndDrawings()
	{
		Settings s = NewSettings();
		s.Set("ColorDepth", "4");
		s.Set("LineQuality", "1");
		s.JobOptsObj.JpegQuality = 40;
		PlotJob job = new PlotJob(Path.Combine(Path.GetTempPath(), "job.plt"), s);
		job.AddDrawing(new CadDrawing(Path.Combine(Path.GetTempPath(), "a.dwg")), -1);

		StringWriter text = new StringWriter();
		XmlTextWriter w = new XmlTextWriter(text);
		job.WriteXml(w);
		w.Flush();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text.ToString());

		PlotJob read = new PlotJob(doc.DocumentElement, NewSettings());
		Settings back = NewSettings();
		read.SaveSettings(back);
		Assert.Equal(job.GetFullPath, read.GetFullPath);
		Assert.Equal(1, read.DrawingCount);
		Assert.Equal(4, back.GetInt("ColorDepth"));
		Assert.Equal(1, back.GetInt("LineQuality"));
		Assert.Equal(40, back.JobOptsObj.JpegQuality);
	}

	[Fact]
	public void PlotJobWithoutStoredQualityTakesTheGlobalSettings()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<PlotFile><PlotFileName>job.plt</PlotFileName></PlotFile>");
		Settings global = NewSettings();
		global.Set("ColorDepth", "8");

		PlotJob read = new PlotJob(doc.DocumentElement, global);
		Settings back = NewSettings();
		read.SaveSettings(back);
		Assert.Equal(8, back.GetInt("ColorDepth"));
		Assert.Equal(0, back.GetInt("LineQuality"));
		Assert.Equal(300, back.JobOptsObj.ImageResolution);
	}
}
