// Stand-in for the Office core interop (office.dll, Microsoft.Office.Core): the command bars (menus and toolbars)
// an add-in adds its controls to, clickable through Execute(); document properties; the shared Office enums.
// Only the members the product's code calls; enum values are those of Office.
using System;
using System.Collections;
using System.Reflection;

namespace Microsoft.Office.Core
{
	public enum MsoControlType
	{
		msoControlButton = 1,
		msoControlEdit = 2,
		msoControlDropdown = 3,
		msoControlComboBox = 4,
		msoControlPopup = 10
	}

	public enum MsoButtonStyle
	{
		msoButtonAutomatic = 0,
		msoButtonIcon = 1,
		msoButtonCaption = 2,
		msoButtonIconAndCaption = 3
	}

	public enum MsoBarPosition
	{
		msoBarLeft = 0,
		msoBarTop = 1,
		msoBarRight = 2,
		msoBarBottom = 3,
		msoBarFloating = 4,
		msoBarPopup = 5,
		msoBarMenuBar = 6
	}

	public enum MsoHyperlinkType
	{
		msoHyperlinkRange = 0,
		msoHyperlinkShape = 1,
		msoHyperlinkInlineShape = 2
	}

	public enum MsoOrientation
	{
		msoOrientationMixed = -2,
		msoOrientationHorizontal = 1,
		msoOrientationVertical = 2
	}

	public enum MsoTriState
	{
		msoTrue = -1,
		msoFalse = 0,
		msoCTrue = 1,
		msoTriStateMixed = -2,
		msoTriStateToggle = -3
	}

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	/// <summary>The host's menu bars and toolbars; Item (the indexer) takes a name or a 1-based index.</summary>
	public class CommandBars : IEnumerable
	{
		private readonly ArrayList m_oBars = new ArrayList();

		public int Count
		{
			get { return m_oBars.Count; }
		}

		public CommandBar this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (CommandBar bar in m_oBars)
						if (string.Compare(bar.Name, (string)Index, true) == 0)
							return bar;
					throw new ArgumentException("Invalid command bar: " + Index);
				}
				return (CommandBar)m_oBars[Convert.ToInt32(Index) - 1];
			}
		}

		public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
		{
			CommandBar bar = new CommandBar(this, Name is string ? (string)Name : "Custom " + (m_oBars.Count + 1),
				Position is MsoBarPosition ? (MsoBarPosition)Position : MsoBarPosition.msoBarTop);
			foreach (CommandBar existing in m_oBars)
				if (string.Compare(existing.Name, bar.Name, true) == 0)
					throw new ArgumentException("A command bar named " + bar.Name + " exists");
			m_oBars.Add(bar);
			return bar;
		}

		public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible)
		{
			foreach (CommandBar bar in m_oBars)
			{
				CommandBarControl ctrl = bar.FindControl(Type, Id, Tag, Visible, true);
				if (ctrl != null)
					return ctrl;
			}
			return null;
		}

		internal void Remove(CommandBar pBar)
		{
			m_oBars.Remove(pBar);
		}

		public IEnumerator GetEnumerator()
		{
			return ((ArrayList)m_oBars.Clone()).GetEnumerator();
		}
	}

	public class CommandBar
	{
		private readonly CommandBars m_oParent;
		private readonly CommandBarControls m_oControls;

		internal CommandBar(CommandBars pParent, string pName, MsoBarPosition pPosition)
		{
			m_oParent = pParent;
			Name = pName;
			Position = pPosition;
			m_oControls = new CommandBarControls(this);
		}

		public string Name { get; set; }

		public MsoBarPosition Position { get; set; }

		public bool Visible { get; set; }

		public CommandBarControls Controls
		{
			get { return m_oControls; }
		}

		public void Delete()
		{
			if (m_oParent != null)
				m_oParent.Remove(this);
		}

		/// <summary>The first control matching the given type/id/tag (Type.Missing = any), searching popups if Recursive.</summary>
		public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
		{
			bool recursive = Recursive is bool && (bool)Recursive;
			foreach (CommandBarControl ctrl in m_oControls)
			{
				if ((!(Type is MsoControlType) || ctrl.Type == (MsoControlType)Type)
					&& (!(Id is int) || ctrl.Id == (int)Id)
					&& (!(Tag is string) || ctrl.Tag == (string)Tag)
					&& (!(Visible is bool) || ctrl.Visible == (bool)Visible))
					return ctrl;
				if (recursive && ctrl is CommandBarPopup)
				{
					CommandBarControl found = ((CommandBarPopup)ctrl).CommandBar.FindControl(Type, Id, Tag, Visible, Recursive);
					if (found != null)
						return found;
				}
			}
			return null;
		}
	}

	public class CommandBarControls : IEnumerable
	{
		private readonly CommandBar m_oBar;
		private readonly ArrayList m_oControls = new ArrayList();

		internal CommandBarControls(CommandBar pBar)
		{
			m_oBar = pBar;
		}

		public int Count
		{
			get { return m_oControls.Count; }
		}

		public CommandBarControl this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (CommandBarControl ctrl in m_oControls)
						if (ctrl.Caption == (string)Index)
							return ctrl;
					throw new ArgumentException("Invalid control: " + Index);
				}
				return (CommandBarControl)m_oControls[Convert.ToInt32(Index) - 1];
			}
		}

		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			MsoControlType type = Type is MsoControlType ? (MsoControlType)Type : MsoControlType.msoControlButton;
			CommandBarControl ctrl = type == MsoControlType.msoControlPopup ? (CommandBarControl)new CommandBarPopup() : new CommandBarButton();
			ctrl.Init(m_oBar, type, Id is int ? (int)Id : 1);
			if (Parameter is string)
				ctrl.Parameter = (string)Parameter;
			if (Before is int && (int)Before >= 1 && (int)Before <= m_oControls.Count)
				m_oControls.Insert((int)Before - 1, ctrl);
			else
				m_oControls.Add(ctrl);
			return ctrl;
		}

		internal void Remove(CommandBarControl pCtrl)
		{
			m_oControls.Remove(pCtrl);
		}

		public IEnumerator GetEnumerator()
		{
			return ((ArrayList)m_oControls.Clone()).GetEnumerator();
		}
	}

	public class CommandBarControl
	{
		private CommandBar m_oParent;

		internal void Init(CommandBar pParent, MsoControlType pType, int pId)
		{
			m_oParent = pParent;
			Type = pType;
			Id = pId;
			Visible = true;
			Enabled = true;
		}

		public MsoControlType Type { get; private set; }

		public int Id { get; private set; }

		public string Caption { get; set; }

		public string Tag { get; set; }

		public string TooltipText { get; set; }

		public string Parameter { get; set; }

		public string OnAction { get; set; }

		public bool Visible { get; set; }

		public bool Enabled { get; set; }

		public bool BeginGroup { get; set; }

		public CommandBar Parent
		{
			get { return m_oParent; }
		}

		public void Delete(object Temporary)
		{
			if (m_oParent != null)
				m_oParent.Controls.Remove(this);
		}

		/// <summary>What a click on the control does.</summary>
		public virtual void Execute()
		{
		}
	}

	public class CommandBarButton : CommandBarControl
	{
		public event _CommandBarButtonEvents_ClickEventHandler Click;

		public MsoButtonStyle Style { get; set; }

		public int FaceId { get; set; }

		public stdole.IPictureDisp Picture { get; set; }

		public stdole.IPictureDisp Mask { get; set; }

		public override void Execute()
		{
			bool cancel = false;
			if (Click != null)
				Click(this, ref cancel);
		}
	}

	public class CommandBarPopup : CommandBarControl
	{
		private CommandBar m_oBar;

		public CommandBar CommandBar
		{
			get
			{
				if (m_oBar == null)
					m_oBar = new CommandBar(null, Caption, MsoBarPosition.msoBarPopup);
				return m_oBar;
			}
		}

		public CommandBarControls Controls
		{
			get { return CommandBar.Controls; }
		}
	}

	/// <summary>The add-in object the host passes to OnConnection.</summary>
	public class COMAddIn
	{
		public string ProgId { get; set; }

		public string Description { get; set; }

		public bool Connect { get; set; }

		public object Object { get; set; }
	}

	/// <summary>Built-in or custom document properties, read by the product through reflection (Count, Item, Name, Value).</summary>
	public class DocumentProperties : IEnumerable
	{
		private readonly ArrayList m_oProps = new ArrayList();

		public int Count
		{
			get { return m_oProps.Count; }
		}

		/// <summary>A property by 1-based index, by name, or (built-in) by its Wd/Pp/XlBuiltInProperty value.</summary>
		public DocumentProperty this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (DocumentProperty p in m_oProps)
						if (string.Compare(p.Name, (string)Index, true) == 0)
							return p;
					throw new ArgumentException("Invalid property: " + Index);
				}
				if (Index is Enum)
				{
					int id = Convert.ToInt32(Index);
					foreach (DocumentProperty p in m_oProps)
						if (p.Id == id)
							return p;
					throw new ArgumentException("Invalid property: " + Index);
				}
				return (DocumentProperty)m_oProps[Convert.ToInt32(Index) - 1];
			}
		}

		public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value, object LinkSource)
		{
			DocumentProperty p = new DocumentProperty(0, Name, Value);
			m_oProps.Add(p);
			return p;
		}

		internal DocumentProperty Add(int pId, string pName, object pValue)
		{
			DocumentProperty p = new DocumentProperty(pId, pName, pValue);
			m_oProps.Add(p);
			return p;
		}

		public IEnumerator GetEnumerator()
		{
			return m_oProps.GetEnumerator();
		}
	}

	// the "%Name=Value" property lines of the stand-ins' document files
	internal static class PropertyLines
	{
		// the built-in properties the files may set, with their WdBuiltInProperty/PpBuiltInProperty numbers
		public static readonly string[] BUILT_IN = { "Title", "Subject", "Author", "Keywords", "Comments", "Category", "Manager", "Company" };
		private static readonly int[] BUILT_IN_IDS = { 1, 2, 3, 4, 5, 18, 20, 21 };

		public static bool TryParse(string pLine, out string pName, out string pValue)
		{
			pName = pValue = null;
			int eq = pLine.IndexOf('=');
			if (!pLine.StartsWith("%") || eq < 2)
				return false;
			pName = pLine.Substring(1, eq - 1).Trim();
			pValue = pLine.Substring(eq + 1).Trim();
			return true;
		}

		// the built-in properties (all of them, "" where the file sets none) and, in file order, the custom ones
		public static void Fill(DocumentProperties pBuiltIn, DocumentProperties pCustom, System.Collections.Generic.IList<string[]> pProps)
		{
			for (int i = 0; i < BUILT_IN.Length; i++)
			{
				string value = "";
				foreach (string[] p in pProps)
					if (string.Compare(p[0], BUILT_IN[i], true) == 0)
						value = p[1];
				pBuiltIn.Add(BUILT_IN_IDS[i], BUILT_IN[i], value);
			}
			foreach (string[] p in pProps)
				if (Array.IndexOf(BUILT_IN, p[0]) < 0)
					pCustom.Add(0, p[0], p[1]);
		}
	}

	public class DocumentProperty
	{
		internal DocumentProperty(int pId, string pName, object pValue)
		{
			Id = pId;
			Name = pName;
			Value = pValue;
		}

		internal int Id { get; private set; }

		public string Name { get; private set; }

		public object Value { get; set; }
	}
}

namespace stdole
{
	/// <summary>Stand-in for the OLE picture a command bar button shows (stdole.IPictureDisp).</summary>
	public interface IPictureDisp
	{
	}
}
