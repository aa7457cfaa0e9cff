using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
	/// <summary>
	/// Message boxes by message id, with their texts in the caller's string resources
	/// (&lt;base name&gt;.resources in the caller's assembly), and help topics from the product's help file.
	/// Resource keys: "&lt;id&gt;" = the text, "{0}", "{1}"... stand for the tokens;
	/// optional "&lt;id&gt;.Buttons" (a MessageBoxButtons name, default OK) and
	/// "&lt;id&gt;.Icon" (a MessageBoxIcon name, default Information).
	/// </summary>
	public class BBMsgBox
	{
		private ResourceManager m_oResources;
		private string m_sResourceBaseName;
		private string m_sHelpFile;
		private string m_sAppName;
		private Lager m_oLog;

		public BBMsgBox(string pResourceBaseName, Assembly pAssembly, string pHelpFile, string pAppName, Lager pLog)
		{
			m_sResourceBaseName = pResourceBaseName;
			m_oResources = new ResourceManager(pResourceBaseName, pAssembly);
			m_sHelpFile = pHelpFile;
			m_sAppName = pAppName;
			m_oLog = pLog;
		}

		//-----------------------------------------------------------------------------------
		public DialogResult MsgBox(IWin32Window pOwner, string pMessageId, string[] pTokens)
		{
			MessageBoxButtons buttons;
			MessageBoxIcon icon;
			string text = GetMessage(pMessageId, pTokens, out buttons, out icon);
			// Mono's MessageBox can only be owned by one of its own windows, not by a host's handle
			if (pOwner != null && Control.FromHandle(pOwner.Handle) == null && Type.GetType("Mono.Runtime") != null)
				pOwner = null;
			return MessageBox.Show(pOwner, text, m_sAppName, buttons, icon);
		}

		// Text, buttons and icon of a message id; a missing id is logged and shown as the id itself
		internal string GetMessage(string pMessageId, string[] pTokens, out MessageBoxButtons pButtons, out MessageBoxIcon pIcon)
		{
			pButtons = MessageBoxButtons.OK;
			pIcon = MessageBoxIcon.Information;
			string text = null;
			Exception error = null;
			try
			{
				text = m_oResources.GetString(pMessageId);
				string buttons = m_oResources.GetString(pMessageId + ".Buttons");
				if (buttons != null)
					pButtons = (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), buttons, true);
				string icon = m_oResources.GetString(pMessageId + ".Icon");
				if (icon != null)
					pIcon = (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), icon, true);
			}
			catch (Exception ex)
			{
				error = ex;
			}

			if (text == null || error != null)
			{
				if (m_oLog != null)
					m_oLog.Err("BBMsgBox.MsgBox", "Message id \"" + pMessageId + (text == null ? "\" not found in " : "\" in ") + m_sResourceBaseName, error);
				if (text == null)
					text = pMessageId;
			}

			if (pTokens != null)
			{
				for (int i = 0; i < pTokens.Length; i++)
					text = text.Replace("{" + i + "}", pTokens[i]);
			}
			return text;
		}

		//-----------------------------------------------------------------------------------
		// Opens the help topic in the product's help file, if one is configured
		public void ShowHelp(Control pParent, int pHelpId)
		{
			if (string.IsNullOrEmpty(m_sHelpFile) || !File.Exists(m_sHelpFile))
			{
				if (m_oLog != null)
					m_oLog.Log("BBMsgBox.ShowHelp", "Help topic " + pHelpId + ": no help file configured (\"" + m_sHelpFile + "\")");
				return;
			}
			Help.ShowHelp(pParent, m_sHelpFile, HelpNavigator.TopicId, pHelpId.ToString());
		}
	}
}
