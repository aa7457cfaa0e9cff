using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Brewery.Stamp;
using Mirilix.StampEditor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StampEditorTests
{
	static T Find<T>(Form f, string name) where T : Control
	{
		return (T)f.Controls.Find(name, true)[0];
	}

	// Runs pAction on the first other window that opens (a modal dialog or message box) once the UI loop runs
	static void OnNextWindow(Form pOwner, Action<Form> pAction)
	{
		Timer t = new Timer();
		t.Interval = 200;
		t.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f != pOwner && f.Visible)
				{
					t.Stop();
					pAction(f);
					return;
				}
			}
		};
		t.Start();
	}

	static string TempStampFile()
	{
		return Path.Combine(Path.GetTempPath(), "stamp-" + Guid.NewGuid().ToString("N") + ".brx");
	}

	static FormStampAttributes Attributes(string unit, string width, string height)
	{
		FormStampAttributes f = new FormStampAttributes("New Stamp");
		f.Show();
		Find<RadioButton>(f, unit).Checked = true;
		Find<TextBox>(f, "textBoxWidth").Text = width;
		Find<TextBox>(f, "textBoxHeight").Text = height;
		return f;
	}

	[Theory]
	[InlineData("radioButtonPixels", "200", "100", 200, 100)]
	[InlineData("radioButtonInches", "2", "1.5", 144, 108)]
	[InlineData("radioButtonCm", "2.54", "5.08", 72, 144)]
	public void StampAttributes_GivesTheSizeInPoints(string unit, string width, string height, double widthPts, double heightPts)
	{
		using (FormStampAttributes f = Attributes(unit, width, height))
		{
			Find<Button>(f, "buttonOk").PerformClick();
			Assert.Equal(DialogResult.OK, f.DialogResult);
			Assert.Equal(widthPts, f.StampWidth, 6);
			Assert.Equal(heightPts, f.StampHeight, 6);
		}
	}

	[Theory]
	[InlineData("0")]
	[InlineData("24.1")]
	public void StampAttributes_ZeroOrOver24Inches_ShowsInvalidDimensions_AndStaysOpen(string width)
	{
		using (FormStampAttributes f = Attributes("radioButtonInches", width, "1"))
		{
			string message = null;
			// Mono's message box keeps its text in a private field
			OnNextWindow(f, delegate(Form box) { message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box); box.Close(); });
			Find<Button>(f, "buttonOk").PerformClick();
			Assert.Equal(DialogResult.None, f.DialogResult);
			Assert.Contains("24 inches", message);
		}
	}

	[Fact]
	public void NewStamp_SavedAsBrx_ReopensWithItsObjects()
	{
		string file = TempStampFile();
		try
		{
			using (FormStampEditor editor = new FormStampEditor())
			{
				editor.Show();
				OnNextWindow(editor, delegate(Form dialog) { Find<Button>(dialog, "buttonOk").PerformClick(); });
				editor.Menu.MenuItems[0].MenuItems[0].PerformClick();			// File > New... with the default 300 x 100
				Find<TextBox>(editor, "textBoxText").Text = "APPROVED";
				Find<Button>(editor, "buttonAddText").PerformClick();
				Assert.True(editor.SaveStamp(file));
			}

			using (FormStampEditor editor = new FormStampEditor())
			{
				Assert.True(editor.OpenStamp(file));
				ListView history = Find<ListView>(editor, "listViewHistory");
				HistoryItem row = (HistoryItem)Assert.Single(history.Items);
				Assert.Equal(new[] { "1", "Text", "APPROVED" }, new[] { row.Text, row.SubItems[1].Text, row.SubItems[2].Text });
			}

			TSStamp stamp = TSStamp.Load(file);
			Assert.Equal(Path.GetFileNameWithoutExtension(file), stamp.Name);
			Assert.Equal(300, stamp.Width);
			Assert.Equal(100, stamp.Height);
			Assert.True(stamp.TransparentColorSet);
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void StampOpenedByItsFile_ShowsAtItsSize()
	{
		string file = TempStampFile();
		new TSStamp(200, 100, false, Color.Empty).Save(file);
		Size size = Size.Empty, expected = Size.Empty;
		FormTestHelpers.WhenShown<FormStampEditor>(delegate(FormStampEditor editor)
		{
			using (Graphics g = editor.CreateGraphics())
				expected = new Size((int)(200 * g.DpiX / 72), (int)(100 * g.DpiY / 72));
			size = Find<Panel>(editor, "panelStamp").Size;
			editor.Close();
		});
		typeof(FormStampEditor).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { file } });
		File.Delete(file);
		Assert.Equal(expected, size);
	}

	[Fact]
	public void StampAttributes_Ok_KeepsTheSize()
	{
		string file = TempStampFile();
		new TSStamp(141.73, 70.87, false, Color.Empty).Save(file);
		using (FormStampEditor editor = new FormStampEditor())
		{
			editor.Show();
			editor.OpenStamp(file);
			OnNextWindow(editor, delegate(Form dialog) { Find<Button>(dialog, "buttonOk").PerformClick(); });
			editor.Menu.MenuItems[1].MenuItems[0].PerformClick();			// Edit > Stamp Attributes...
			editor.SaveStamp(file);
		}
		string brx = File.ReadAllText(file);
		File.Delete(file);
		Assert.Contains("Width=\"141.73\" Height=\"70.87\"", brx);
	}

	// bottom.brx: one text "BOTTOM EDGE", Arial Bold 16, red, in a 140 x 24 box near the bottom edge
	static FormStampEditor OpenBottomEdge(string pFile)
	{
		File.WriteAllText(pFile, "<Stamp Name='bottom' Author='QA' Width='200' Height='100'><Object Index='1' Type='Text' Description='BOTTOM EDGE'"
			+ " X='30' Y='76' Width='140' Height='24' Font='Arial' Size='16' Style='1' Color='Red'/></Stamp>");
		FormStampEditor editor = new FormStampEditor();
		editor.Show();
		Assert.True(editor.OpenStamp(pFile));
		Find<ListView>(editor, "listViewHistory").Items[0].Selected = true;
		return editor;
	}

	[Fact]
	public void SelectingAText_ChangesNothingInIt()
	{
		string file = TempStampFile();
		using (FormStampEditor editor = OpenBottomEdge(file))
		{
			Assert.Equal("BOTTOM EDGE", Find<TextBox>(editor, "textBoxText").Text);
			editor.SaveStamp(file);
		}
		string brx = File.ReadAllText(file);
		File.Delete(file);
		Assert.Contains("X=\"30\" Y=\"76\" Width=\"140\" Height=\"24\"", brx);
	}

	[Fact]
	public void AddedText_FitsWholeInItsBox_AsTheStampDrawsIt()
	{
		string file = TempStampFile();
		using (FormStampEditor editor = OpenBottomEdge(file))
		{
			Find<ListView>(editor, "listViewHistory").SelectedItems.Clear();
			Find<Button>(editor, "buttonAddText").PerformClick();		// the selected text's font and text
			TSObject text = ((HistoryItem)Find<ListView>(editor, "listViewHistory").Items[1]).InternalObject;
			using (Graphics g = Find<Panel>(editor, "panelStamp").CreateGraphics())
			using (Font font = TSObject.PointFont(text.Font))
			using (StringFormat format = new StringFormat())
			{
				g.ScaleTransform(g.DpiX / 72F, g.DpiY / 72F);		// as TSStamp.Draw
				int chars, lines;
				g.MeasureString(text.Description, font, text.Bounds.Size, format, out chars, out lines);
				Assert.Equal(text.Description.Length, chars);
			}
		}
		File.Delete(file);
	}
}
