using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Mirilix.SDK;
using Xunit;
using static FormTestHelpers;

// The Word add-in (018) and plug-in (008) in the stand-in Word, through the host runner (stubs/OfficeHost).
[Collection("Office")]
public class WordTests : ScratchFolder
{
	private const string ADDIN = "Mirilix.BbWordPlus.BbWordPlusAddin, Mirilix.BbWordPlus";

	public WordTests()
	{
		Assert.Equal(0, RunHost("OfficeHost", "--register", "Word", "WordPlugin, Mirilix.BbWordPlus"));
	}

	[Fact]
	public void Runner_ConvertsTheDocument_WithTextOutlineLinksAndProperties()
	{
		string doc = Write("Report.doc",
			"%Title=Quarterly Report", "%Author=Ada Lovelace", "%Project=Apollo",
			"[TOC]",
			"# Introduction",
			"Pump figures of the quarter.{#intro}",
			"See [the station site](http://example.com/station).",
			"---",
			"## Flow",
			"Back to the [introduction](#intro).");

		Assert.Equal(0, RunHost("OfficeHost", "Word", doc, ADDIN, "--convert"));

		string pdf = Path.ChangeExtension(doc, ".pdf");
		Assert.Contains("Pages:           2", Tool("pdfinfo", "\"" + pdf + "\""));
		string info = Tool("pdfinfo", "-custom \"" + pdf + "\"");
		Assert.Contains("Title:           Quarterly Report", info);
		Assert.Contains("Author:          Ada Lovelace", info);
		Assert.Contains("Project:         Apollo", info);
		string page2 = Tool("pdftotext", "-f 2 -l 2 \"" + pdf + "\" -");
		Assert.Contains("Back to the introduction.", page2);
		string raw = File.ReadAllText(pdf, System.Text.Encoding.GetEncoding("ISO-8859-1"));
		Assert.Contains("/URI(http://example.com/station)", raw.Replace(" (", "("));
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(raw, @"/Subtype\s*/Link").Count);
		Assert.Contains(@"\000F\000l\000o\000w\000 \0002", raw);  // outline entry of the TOC line "Flow<TAB>2"
	}

	[Fact]
	public void Runner_WithNoViewerSettingStored_TriesToShowThePdf_AsSettingsShowIt()
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AConversionSettings.BREW_REG_ROOT + "Word.plugin"))
			key.DeleteValue("OpenInViewer", false);
		string doc = Write("Memo.doc", "Hello");
		StringWriter err = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(err);
		try { Assert.Equal(0, RunHost("OfficeHost", "Word", doc, ADDIN, "--convert")); }
		finally { Console.SetError(stderr); }
		Assert.Contains("no viewer could show it", err.ToString());
		Assert.True(File.Exists(Path.ChangeExtension(doc, ".pdf")));
	}

	[Fact]
	public void PdfCommand_OnAProtectedDocument_ShowsTheProtectedMessage()
	{
		string doc = Write("Locked.doc", "%Protection=forms", "Form text.");
		List<string> messages = Messages(delegate
		{
			Assert.Equal(0, RunHost("OfficeHost", "Word", doc, ADDIN, "--press", "Mirilix PDF"));
		});

		Assert.Equal(new[] { "This document is protected. Remove the protection (Tools, Unprotect Document) before converting it to PDF." }, messages);
		Assert.False(File.Exists(Path.ChangeExtension(doc, ".pdf")));
	}

	[Fact]
	public void SettingsAndPageSetup_WithNoPluginRegistered_LeaveTheHostRunning()
	{
		Assert.Equal(0, RunHost("OfficeHost", "--register", "Word", ""));

		Assert.Equal(0, RunHost("OfficeHost", "Word", Write("Memo.doc", "Text."), ADDIN, "--press", "Settings", "--press", "Page Setup..."));
		Assert.Equal(0, RunHost("OfficeHost", "--register", "Word", "WordPlugin, Mirilix.BbWordPlus"));
	}

	private PageHandler Pages(params string[] lines)
	{
		WordPlugin plugin = new WordPlugin(204);
		plugin.Initialize(null);
		WordNativeDoc doc = (WordNativeDoc)plugin.OpenDoc(Write("Sections.doc", lines));
		PageHandler pages = new PageHandler(doc);
		pages.BuildSections();
		return pages;
	}

	[Fact]
	public void PageHandler_NamesPagesBySection_AfterContinuousAndOddPageStarts()
	{
		PageHandler pages = Pages("One", "---", "Two", "=== continuous", "Still two", "---", "Three", "=== odd", "Five");

		Assert.Equal(new[] { "Page 1 Sec 1", "Page 2 Sec 1", "Page 3 Sec 2", "Page 5 Sec 3" }, pages.GetPageNames());
	}

	[Fact]
	public void PageHandler_ParsesPageRanges()
	{
		PageHandler pages = Pages("One", "---", "Two", "=== next", "Three", "---", "Four");

		Assert.Equal(new[] { "Page 2 Sec 1", "Page 3 Sec 2" }, pages.ParsePageRange("2-3"));
		Assert.Equal(new[] { "Page 1 Sec 1", "Page 2 Sec 1", "Page 3 Sec 2" }, pages.ParsePageRange("p1s1-p3s2"));
		Assert.Equal(new[] { "Page 4 Sec 2", "Page 1 Sec 1" }, pages.ParsePageRange("p4s2, 1"));
		Assert.Null(pages.ParsePageRange("x"));
	}
}
