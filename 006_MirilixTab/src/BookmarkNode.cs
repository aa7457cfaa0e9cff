/*
 * A tree-view node that holds one bookmark's settings (target type, page, a four-coordinate
 * rectangle, layout, file name, URL, colour and font style) and passes them to a publishing
 * document. Setting Title, TextColor or Style also updates the node's shown text, fore colour or
 * font. Clone copies each setting onto the base clone through those setters, and AddBookmark picks
 * the document call that matches Type.
 */
namespace Mirilix.Tab
{
	#region using
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	using Mirilix.Utilities;
	#endregion

	public class BookmarkNode : TreeNode
	{
		#region Private Member
		private string m_layoutName;
		private string m_Title;
		private BookmarkType m_Type;
		private int m_Page;
		private double m_X1;
		private double m_X2;
		private double m_Y1;
		private double m_Y2;
		private string m_Layout;
		private string m_FileName;
		private string m_URL;
		private int m_Style;
		private int m_TextColor;	
		private string m_ParentPath;
		private string m_HashKey;		
		#endregion

		#region Constructor
		public BookmarkNode(string Title, BookmarkType Type, int Page)
			: base(Title)
		{
			m_Title = Title;
			m_Type = Type;
			m_Page = Page;

			// The rectangle stays at zero until set; only SnapshotView bookmarks send it on.
			m_X1 = m_X2 = m_Y1 = m_Y2 = 0;

			m_Layout = "";
			m_FileName = "";
			m_URL = "";

			// The colour is kept as an ARGB integer and written straight to the field, so
			// ForeColor keeps its default until TextColor is assigned.
			m_TextColor = Color.Black.ToArgb();
			// Style 0 means regular, but NodeFont is only built when the Style property is set.
			m_Style = 0;

			m_ParentPath = "";
		}
		
		/// <summary>
		/// Defaults to a jump to page 1 with an empty title; the node's Text is not set here.
		/// </summary>
		public BookmarkNode()
		{
			m_Title = "";
			m_Type = BookmarkType.JumpToPage;
			m_Page = 1;

			m_X1 = m_X2 = m_Y1 = m_Y2 = 0;

			m_Layout = "";
			m_FileName = "";
			m_URL = "";

			m_TextColor = Color.Black.ToArgb();
			m_Style = 0;

			m_ParentPath = "";
		}
		#endregion

		#region Public Property
		public double X1
		{
			get { return m_X1; }
			set { m_X1 = value; }
		}

		public double X2
		{
			get { return m_X2; }
			set { m_X2 = value; }
		}

		public double Y1
		{
			get { return m_Y1; }
			set { m_Y1 = value; }
		}

		public double Y2
		{
			get { return m_Y2; }
			set { m_Y2 = value; }
		}

		public string Layout
		{
			get { return m_Layout; }
			set { m_Layout = value; }
		}
		
		public string FileName
		{
			get { return m_FileName; }
			set { m_FileName = value; }
		}

		public string BookmarkName
		{
			get { return m_layoutName; }
			set { m_layoutName = value; }
		}

		public string URL
		{
			get { return m_URL; }
			set { m_URL = value; }
		}

		public int Page
		{
			get { return m_Page; }
			set { m_Page = value; }
		}

		public string ParentPath
		{
			get { return m_ParentPath; }
			set { m_ParentPath = value; }
		}

		public string HashKey
		{
			get { return m_HashKey; }
			set { m_HashKey = value; }
		}

		public BookmarkType Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public string Title
		{
			// Writes the field and the node's displayed Text together, so the tree shows the new
			// title.
			set { base.Text = m_Title = value; }
			get { return m_Title; }
		}

		public int TextColor
		{
			get { return m_TextColor; }
			set 
			{
				m_TextColor = value;
				ForeColor = Color.FromArgb(m_TextColor);
			}			
		}

		public int Style
		{
			get { return m_Style; }
			set 
			{
				m_Style = value;
				// Each style is Arial 7.8 pt: 0 regular, 1 italic, 2 bold, 3 bold italic. Any
				// other value is stored, but the font stays as it was.
				switch (m_Style)
				{
					case 0:
						{
							NodeFont = new Font("Arial", 7.8f, FontStyle.Regular);
							break;
						}
					case 1:
						{
							NodeFont = new Font("Arial", 7.8f, FontStyle.Italic);
							break;
						}
					case 2:
						{
							NodeFont = new Font("Arial", 7.8f, FontStyle.Bold);
							break;
						}
					case 3:
						{
							NodeFont = new Font("Arial", 7.8f, (FontStyle.Bold|FontStyle.Italic));
							break;
						}
				}
			}
		}
		#endregion 

		#region Public Member
		public override object Clone()
		{
			BookmarkNode pCloneNode = (BookmarkNode)base.Clone();

			pCloneNode.Title = Title;
			// Runs after Title, so the clone shows the source's displayed Text, even where that
			// differs from Title.
			pCloneNode.Text = base.Text;

			pCloneNode.Type = Type;
			pCloneNode.Page = Page;

			pCloneNode.X1 = X1;
			pCloneNode.X2 = X2;
			pCloneNode.Y1 = Y1;
			pCloneNode.Y2 = Y2;

			pCloneNode.Layout = Layout;
			pCloneNode.FileName = FileName;
			pCloneNode.URL = URL;

			pCloneNode.TextColor = TextColor;
			pCloneNode.Style = Style;

			pCloneNode.ParentPath = ParentPath;

			return pCloneNode;
		}

		/// <summary>
		/// Every call passes the title, the number of direct child nodes (false leaves out deeper
		/// levels), colour, style and page. For example, a node with two children that each have
		/// three children passes 2. A snapshot also sends X1, Y1, X2, Y2 in that order, and unknown
		/// types fall back to a page jump.
		/// </summary>
		public void AddBookmark(Mirilix.SDK.PubDoc pPubDoc)
		{
			switch(Type)
			{
				case BookmarkType.SnapshotView:
				{
					pPubDoc.AddSnapshotViewBookmark(m_Title, GetNodeCount(false), TextColor, Style, m_Page, X1, Y1, X2, Y2);
					break;
				}
				
				case BookmarkType.LinkToFile:
				{
					pPubDoc.AddLinkToFileBookmark(m_Title, GetNodeCount(false), TextColor, Style, m_Page, FileName);
					break;
				}

				case BookmarkType.JumpToPage:
				{
					pPubDoc.AddJumpToPageBookmark(m_Title, GetNodeCount(false), TextColor, Style, m_Page);
					break;
				}

				case BookmarkType.Hyperlink:
				{
					pPubDoc.AddHyperlinkBookmark(m_Title, GetNodeCount(false), TextColor, Style, m_Page, URL);
					break;
				}

				default:
				{
					pPubDoc.AddJumpToPageBookmark(m_Title, GetNodeCount(false), TextColor, Style, m_Page);
					break;
				}
				
			}
		}
		#endregion 
	}


}
