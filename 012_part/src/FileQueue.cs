using System;
using System.Windows.Forms;

/// <summary>
/// The Files List pane: the files waiting to be stapled, in order.
/// </summary>
public class FileQueue : ListView
{
	private delegate void AddItem(QueueItem item);

	public FileQueue()
	{
		View = View.Details;
		FullRowSelect = true;
		HeaderStyle = ColumnHeaderStyle.Nonclickable;
		Columns.Add("File", 150, HorizontalAlignment.Left);
		Columns.Add("Type", 70, HorizontalAlignment.Left);
		Columns.Add("Source", 150, HorizontalAlignment.Left);
	}

	// Files arrive from the drag-and-drop worker too.
	public void Add(QueueItem item)
	{
		if (InvokeRequired)
		{
			Invoke(new AddItem(Add), new object[] { item });
			return;
		}
		Items.Add(item);
	}

	public int Count()
	{
		return Items.Count;
	}

	public string FileNameOf(int index)
	{
		return ((QueueItem)Items[index]).FileName;
	}

	public string ApplinknameOf(int index)
	{
		return ((QueueItem)Items[index]).Applinkname;
	}
}

/// <summary>
/// A row of the Files List: the file, the application that converts it, and where it came from.
/// </summary>
public class QueueItem : ListViewItem
{
	public readonly string FileName;
	public readonly string Applinkname;

	public QueueItem(string fileName, string applinkname, string source)
		: base(new string[] { System.IO.Path.GetFileName(fileName), applinkname, source })
	{
		FileName = fileName;
		Applinkname = applinkname;
	}
}
