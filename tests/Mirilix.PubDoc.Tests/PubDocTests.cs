using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Mirilix.SDK;
using Mirilix.Stubs;
using Xunit;

namespace Mirilix.PubDoc.Tests
{
	/// <summary>
	/// PubDoc.SaveAs over PostScript pages printed by the PDF printer stand-in, read back with
	/// poppler-utils (pdfinfo, pdftotext, pdftohtml).
	/// </summary>
	public class PubDocTests : ScratchFolder
	{
		private readonly string m_App;

		public PubDocTests()
		{
			m_App = "PubDocTest" + Guid.NewGuid().ToString("N");
			SetReg("", "OpenInViewer", "0");
			SetReg("", "DeleteTargetPs", "1");
		}

		public override void Dispose()
		{
			Registry.CurrentUser.DeleteSubKeyTree(AConversionSettings.BREW_REG_ROOT + m_App, false);
			base.Dispose();
		}

		private void SetReg(string pSub, string pName, string pValue)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AConversionSettings.BREW_REG_ROOT + m_App + pSub))
			{
				key.SetValue(pName, pValue);
			}
		}

		private string Print(SDK.PubDoc pDoc, params string[][] pPages)
		{
			string ps = pDoc.GetTempPsFileName() + ".ps";
			PdfPrinter.WritePostScript(ps, pPages);
			Assert.Equal(0, pDoc.AddPage(ps, pPages.Length, new JobOpts(), 0));
			return ps;
		}

		[Fact]
		public void SaveAs_WritesPagesOutlineLinksInfoSignatureAndStamp()
		{
			SDK.PubDoc doc = new SDK.PubDoc();
			string ps1 = Print(doc, new[] { "First sheet" }, new[] { "Second sheet" });
			string ps2 = Print(doc, new[] { "Third sheet" });

			// as the plug-ins do: page 0 with PageOffset walks the pages just plotted
			doc.PageOffset = -2;
			doc.AddJumpToPageBookmark("Chapter", 1, 0, 2, 0);
			doc.PageOffset = -1;
			doc.AddJumpToPageBookmark("Section", 0, 0, 0, 0);
			doc.PageOffset = 0;
			doc.AddHyperlinkBookmark("Web", 0, 0, 0, 3, "http://example.com/bm");
			doc.AddHyperLink(1, 36, 36, 200, 60, "http://example.com/link");
			doc.AddHyperLink(1, 36, 100, 200, 120, 3);
			doc.SetDocInfo("My Title", "Me", DateTime.Now, DateTime.Now);
			doc.AddCustomInfo("Project", "Brewery");
			doc.SetDocView("PageMode", "/UseOutlines");

			doc.PageOffset = -1;
			doc.AddDigSig(0, 300, 300, 500, 350, "Approver", "Sign here");
			string brx = Path.Combine(m_sDir, "approved.brx");
			string png;
			using (Bitmap bmp = new Bitmap(4, 4))
			using (MemoryStream ms = new MemoryStream())
			{
				bmp.SetPixel(1, 1, Color.Blue);
				bmp.Save(ms, ImageFormat.Png);
				png = Convert.ToBase64String(ms.ToArray());
			}
			File.WriteAllText(brx, "<Stamp Name='approved' Author='QA' Width='200' Height='50'>"
				+ "<Object Index='1' Type='Text' Description='APPROVED' X='0' Y='0' Width='200' Height='50' Font='Arial' Size='24' Style='1' Color='Red'/>"
				+ "<Object Index='2' Type='Image' Description='logo.png' X='0' Y='0' Width='4' Height='4'>" + png + "</Object></Stamp>");
			PubDocStamp stamp = doc.AddStamp(0, 0.0);
			Assert.True(stamp.LoadStamp(brx));
			stamp.X = 300;
			stamp.Y = 500;
			stamp.Opacity = 50;
			stamp.BlendMode = 1;
			stamp.Write();
			stamp.Close();
			doc.PageOffset = 0;

			string pdf = Path.Combine(m_sDir, "out.pdf");
			Assert.Equal(pbSaveAsResultEnu.SaveAsSuccessful, doc.SaveAs(0, 0, pdf, m_App));

			string info = Tool("pdfinfo", "\"" + pdf + "\"", true);
			Assert.Contains("Pages:           3", info);
			Assert.Contains("Form:            AcroForm", info);
			Assert.Contains("Title:           My Title", info);
			Assert.Contains("Author:          Me", info);
			Assert.Contains("Project:         Brewery", Tool("pdfinfo", "-custom \"" + pdf + "\"", true));

			string urls = Tool("pdfinfo", "-url \"" + pdf + "\"", true);
			Assert.Contains("http://example.com/link", urls);

			Assert.DoesNotContain("APPROVED", Tool("pdftotext", "-f 1 -l 1 \"" + pdf + "\" -", true));
			Assert.Contains("APPROVED", Tool("pdftotext", "-f 2 -l 2 \"" + pdf + "\" -", true));
			Assert.Matches("2 +0 image +8 +8 +rgb", Tool("pdfimages", "-list -f 2 -l 2 \"" + pdf + "\"", true));

			string xml = Tool("pdftohtml", "-xml -i -stdout \"" + pdf + "\" \"" + Path.Combine(m_sDir, "x") + "\"", true);
			Assert.Matches("<item page=\"1\">Chapter</item>\\s*<outline>\\s*<item page=\"2\">Section</item>", xml);
			Assert.Contains("Web", xml);

			string raw = Regex.Replace(File.ReadAllText(pdf), "\\s", "");
			Assert.Contains("/FT/Sig", raw);
			Assert.Contains("/Mask[112233]", raw);
			Assert.False(File.Exists(ps1) || File.Exists(ps2));
		}

		[Fact]
		public void SaveAs_EncryptsWithThePdfSecuritySettings()
		{
			SetReg("\\Encryption", "Owner", "1");
			SetReg("\\Encryption", "OwnerPW", Encryption.Encrypt("open"));
			SetReg("\\Encryption", "Permissions", "1");
			SetReg("\\Encryption", "PermissionsPW", Encryption.Encrypt("master"));
			SetReg("\\Encryption", "EnablePrinting", "1");
			SetReg("\\Encryption", "Copy", "0");

			SDK.PubDoc doc = new SDK.PubDoc();
			Print(doc, new[] { "Secret" });
			string pdf = Path.Combine(m_sDir, "secret.pdf");
			Assert.Equal(pbSaveAsResultEnu.SaveAsSuccessful, doc.SaveAs(0, 0, pdf, m_App));

			Assert.Contains("Incorrect password", Tool("pdfinfo", "\"" + pdf + "\"", true));
			string info = Tool("pdfinfo", "-upw open \"" + pdf + "\"", true);
			Assert.Contains("print:yes copy:no change:no", info);
			Assert.Contains("Secret", Tool("pdftotext", "-upw open \"" + pdf + "\" -", true));
		}

		[Fact]
		public void SaveAs_FailsWithoutPagesOrTargetName()
		{
			SDK.PubDoc doc = new SDK.PubDoc();
			Assert.Equal(pbSaveAsResultEnu.NoPsFiles, doc.SaveAs(0, 0, Path.Combine(m_sDir, "none.pdf"), m_App));
			Assert.Equal(-1, doc.AddPage(Path.Combine(m_sDir, "missing.ps"), 1, null, 0));

			Print(doc, new[] { "Page" });
			Assert.Equal(pbSaveAsResultEnu.BlankTargetFileName, doc.SaveAs(0, 0, "  ", m_App));
		}
	}
}
