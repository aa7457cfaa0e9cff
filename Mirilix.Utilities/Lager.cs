using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Mirilix.Utilities.GUI;

namespace Mirilix.Utilities
{
	/// <summary>
	/// The application log ("Lager"). Open() starts the log file with its state line
	/// (header and serial number); Begin/End trace nested calls; Log, Debug, Warn and Err
	/// write one entry each; Show() opens a viewer over the log file.
	/// Log files live in %APPDATA%\Mirilix Software\Logs.
	/// </summary>
	public class Lager
	{
		private const string DEFAULT_FILE = "Mirilix.log";

		private string m_sFile;
		private readonly object m_oLock = new object();
		private readonly ThreadLocal<Stack<string>> m_oCalls = new ThreadLocal<Stack<string>>(() => new Stack<string>());

		public Lager()
		{
			m_sFile = Path.Combine(LogFolder, DEFAULT_FILE);
		}

		// Folder of the log files: the user's application data
		internal static string LogFolder
		{
			get
			{
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mirilix Software"), "Logs");
			}
		}

		//-----------------------------------------------------------------------------------
		// Starts a new log file; the state line (header, serial number) always comes first
		public void Open(string pFile, string pHeader, string pSerial)
		{
			lock (m_oLock)
			{
				m_sFile = Path.IsPathRooted(pFile) ? pFile : Path.Combine(LogFolder, pFile);
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(m_sFile));
					File.WriteAllText(m_sFile, "==== " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + pHeader
						+ " Serial: " + pSerial + " ====" + Environment.NewLine);
				}
				catch (Exception)
				{
					// the log must never break the program
				}
			}
		}

		//-----------------------------------------------------------------------------------
		public void Begin(string pWhere)
		{
			Write("BEGIN", pWhere, null);
			m_oCalls.Value.Push(pWhere);
		}

		public void End()
		{
			End(null);
		}

		public void End(string pResult)
		{
			Stack<string> calls = m_oCalls.Value;
			string where = calls.Count > 0 ? calls.Pop() : null;
			Write("END", where, pResult == null ? null : "= " + pResult);
		}

		//-----------------------------------------------------------------------------------
		public void Log(string pMsg)
		{
			Log(null, pMsg);
		}

		public void Log(string pWhere, string pMsg)
		{
			Write("LOG", pWhere, pMsg);
		}

		public void Debug(string pWhere, string pMsg)
		{
			Write("DEBUG", pWhere, pMsg);
		}

		public void Warn(string pWhere, string pMsg)
		{
			Write("WARN", pWhere, pMsg);
		}

		public void Err(string pWhere, string pMsg)
		{
			Err(pWhere, pMsg, null);
		}

		public void Err(string pWhere, string pMsg, Exception pEx)
		{
			string msg = pMsg;
			if (pEx != null)
				msg = (string.IsNullOrEmpty(pMsg) ? "" : pMsg + " ") + pEx.ToString();
			Write("ERROR", pWhere, msg);
		}

		//-----------------------------------------------------------------------------------
		// Opens the log viewer over the current log file
		public void Show(string pTitle)
		{
			using (FormLagerView view = new FormLagerView(m_sFile, pTitle))
			{
				view.ShowDialog();
			}
		}

		//-----------------------------------------------------------------------------------
		// One entry: time, thread, kind, where (the current Begin() scope if not given), message
		private void Write(string pKind, string pWhere, string pMsg)
		{
			Stack<string> calls = m_oCalls.Value;
			if (string.IsNullOrEmpty(pWhere) && calls.Count > 0)
				pWhere = calls.Peek();

			StringBuilder line = new StringBuilder();
			line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
			line.Append(" [").Append(Thread.CurrentThread.ManagedThreadId).Append("] ");
			line.Append(' ', 2 * calls.Count);
			line.Append(pKind);
			if (!string.IsNullOrEmpty(pWhere))
				line.Append(' ').Append(pWhere);
			if (!string.IsNullOrEmpty(pMsg))
				line.Append(": ").Append(pMsg);
			line.Append(Environment.NewLine);

			lock (m_oLock)
			{
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(m_sFile));
					File.AppendAllText(m_sFile, line.ToString());
				}
				catch (Exception)
				{
					// the log must never break the program
				}
			}
		}
	}
}
