/*
 * Shows a stamp object as a three-column list-view row of index, type and description, and
 * refreshes the row when the object changes. It also declares the image-import choices.
 */
using System;
using System.Windows.Forms;

using Mirilix.Brewery.Stamp;

namespace Mirilix.StampEditor
{
	public class HistoryItem : ListViewItem
	{
		private TSObject internalObject;

		public HistoryItem(TSObject pObject)
		{
			this.internalObject = pObject;
			this.Text = this.internalObject.Index.ToString();
			base.SubItems.Add(this.internalObject.TSType);
			base.SubItems.Add(this.internalObject.Description);
		}

		public TSObject InternalObject
		{
			get
			{
				return this.internalObject;
			}
		}

		public void UpdateItem()
		{
			this.Text = this.internalObject.Index.ToString();
			// Text is subitem 0, so indices 1 and 2 are the two subitems the constructor added, in
			// the same order.
			base.SubItems[1].Text = this.internalObject.TSType;
			base.SubItems[2].Text = this.internalObject.Description;
		}
	}

	public class StampEditorConst
	{
		public enum ImageImportEnum
		{
			PlaceImage,
			ScaleImage,
			ResizeStamp
		}

		public StampEditorConst()
		{
		}
	}
}
