using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Mirilix.Utilities
{
	/// <summary>
	/// FTP protocol client (RFC 959): one control connection, a passive-mode (PASV) data connection per
	/// listing or transfer, binary transfers. Commands sent, server replies and listings received are
	/// reported through OnMessageSend, OnMessageReply and OnDataReceived, each text ending with CR/LF.
	/// A refused command throws with the server's reply as the message.
	/// </summary>
	public class FTPClient
	{
		private const int BUFFER_SIZE = 8192;
		private const int TIMEOUT = 60000;
		private static string sModule = "FTPClient.";

		private string m_sHost;
		private int m_iPort;
		private TcpClient m_oControl;
		private Stream m_oStream;
		private StreamReader m_oReader;
		private Encoding m_oEncoding = new UTF8Encoding(false);
		private string m_sRemotePath = "/";
		private string m_sReply = "";
		private Lager m_oLog;

		public event FTPMessageDelegate OnDataReceived;
		public event FTPMessageDelegate OnMessageReply;
		public event FTPMessageDelegate OnMessageSend;

		public FTPClient(string pHost, int pPort)
		{
			m_sHost = pHost;
			m_iPort = pPort;
		}

		public Lager Log
		{
			set { m_oLog = value; }
		}

		/// <summary>
		/// The current remote directory, as the server names it ("/" at the top).
		/// </summary>
		public string RemotePath
		{
			get { return m_sRemotePath; }
		}

		//-----------------------------------------------------------------------------------
		// Connects to the server and logs in (USER/PASS), then switches to binary transfers
		public void Login(string pUser, string pPass)
		{
			m_oControl = new TcpClient();
			m_oControl.ReceiveTimeout = TIMEOUT;
			m_oControl.SendTimeout = TIMEOUT;
			m_oControl.Connect(m_sHost, m_iPort);
			m_oStream = m_oControl.GetStream();
			m_oReader = new StreamReader(m_oStream, m_oEncoding);
			try
			{
				Check(ReadReply());
				int code = SendCommand("USER " + pUser);
				if (code == 331)
				{
					code = SendCommand("PASS " + pPass);
				}
				Check(code);
				Check(SendCommand("TYPE I"));
				PrintWorkingDirectory();
			}
			catch (Exception)
			{
				Close();
				throw;
			}
		}

		// Sends QUIT and closes the connection
		public void Logout()
		{
			try
			{
				if (m_oControl != null)
				{
					SendCommand("QUIT");
				}
			}
			finally
			{
				Close();
			}
		}

		// Asks the server for its command list (the reply goes to the site log)
		public void Help()
		{
			SendCommand("HELP");
		}

		// Changes the remote directory; ".." goes up one level
		public void ChangeDir(string pPath)
		{
			Check(SendCommand(pPath == ".." ? "CDUP" : "CWD " + pPath));
			PrintWorkingDirectory();
		}

		// The LIST lines of the current remote directory
		public string[] List()
		{
			string text;
			using (TcpClient data = OpenDataConnection())
			{
				Check(SendCommand("LIST"));
				StreamReader reader = new StreamReader(data.GetStream(), m_oEncoding);
				text = reader.ReadToEnd();
			}
			Check(ReadReply());

			if (text.Length > 0 && OnDataReceived != null)
			{
				OnDataReceived(text.EndsWith("\n") ? text : text + "\r\n");
			}
			return text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
		}

		// Stores a local file under the remote name; false when the progress callback aborted it
		public bool Upload(string pLocalFile, string pRemoteName, FTPProgressDelegate pProgress)
		{
			bool done;
			using (FileStream file = File.OpenRead(pLocalFile))
			{
				using (TcpClient data = OpenDataConnection())
				{
					Check(SendCommand("STOR " + pRemoteName));
					done = Copy(file, data.GetStream(), file.Length, pProgress);
				}
			}
			Check(ReadReply());
			return done;
		}

		// Retrieves a remote file of pSize bytes into the local file; false when the progress callback aborted it
		public bool Download(string pRemoteName, string pLocalFile, long pSize, FTPProgressDelegate pProgress)
		{
			bool done;
			using (TcpClient data = OpenDataConnection())
			{
				Check(SendCommand("RETR " + pRemoteName));
				using (FileStream file = File.Create(pLocalFile))
				{
					done = Copy(data.GetStream(), file, pSize, pProgress);
				}
			}
			// an aborted transfer gets the server's 426, which is no error here
			int code = ReadReply();
			if (done)
			{
				Check(code);
			}
			return done;
		}

		// Renames a file or folder of the current remote directory (RNFR/RNTO)
		public void RenameRemoteFile(string pOldName, string pNewName)
		{
			Check(SendCommand("RNFR " + pOldName));
			Check(SendCommand("RNTO " + pNewName));
		}

		//-----------------------------------------------------------------------------------
		private void Close()
		{
			if (m_oControl != null)
			{
				m_oControl.Close();
				m_oControl = null;
			}
		}

		private void PrintWorkingDirectory()
		{
			Check(SendCommand("PWD"));
			// 257 "/path" is the current directory
			int first = m_sReply.IndexOf('"');
			int last = m_sReply.LastIndexOf('"');
			if (first > -1 && last > first)
			{
				m_sRemotePath = m_sReply.Substring(first + 1, last - first - 1).Replace("\"\"", "\"");
			}
		}

		// Sends one command and returns the reply code
		private int SendCommand(string pCommand)
		{
			if (m_oControl == null)
			{
				throw new InvalidOperationException("Not connected");
			}
			if (m_oLog != null)
			{
				m_oLog.Debug(sModule + "SendCommand", pCommand);
			}
			if (OnMessageSend != null)
			{
				OnMessageSend(pCommand + "\r\n");
			}

			byte[] bytes = m_oEncoding.GetBytes(pCommand + "\r\n");
			m_oStream.Write(bytes, 0, bytes.Length);
			return ReadReply();
		}

		// Reads one reply, multi-line ("123-" ... "123 ") included, and returns its code
		private int ReadReply()
		{
			string line = m_oReader.ReadLine();
			if (line == null)
			{
				throw new IOException("Connection closed by " + m_sHost);
			}
			StringBuilder reply = new StringBuilder(line + "\r\n");
			if (line.Length > 3 && line[3] == '-')
			{
				string last = line.Substring(0, 3) + " ";
				do
				{
					line = m_oReader.ReadLine();
					if (line == null)
					{
						throw new IOException("Connection closed by " + m_sHost);
					}
					reply.Append(line + "\r\n");
				}
				while (!line.StartsWith(last));
			}
			m_sReply = reply.ToString();

			if (OnMessageReply != null)
			{
				OnMessageReply(m_sReply);
			}
			return Int32.Parse(m_sReply.Substring(0, 3));
		}

		// Replies 4xx and 5xx are refusals
		private void Check(int pCode)
		{
			if (pCode >= 400)
			{
				throw new Exception(m_sReply.Trim());
			}
		}

		// PASV: the server names the address and port of the data connection, "227 ... (h1,h2,h3,h4,p1,p2)"
		private TcpClient OpenDataConnection()
		{
			Check(SendCommand("PASV"));
			int open = m_sReply.IndexOf('(');
			int close = m_sReply.IndexOf(')', open + 1);
			string[] parts = m_sReply.Substring(open + 1, close - open - 1).Split(',');
			string address = parts[0].Trim() + "." + parts[1] + "." + parts[2] + "." + parts[3];
			int port = Int32.Parse(parts[4]) * 256 + Int32.Parse(parts[5]);

			TcpClient data = new TcpClient();
			data.ReceiveTimeout = TIMEOUT;
			data.SendTimeout = TIMEOUT;
			data.Connect(address, port);
			return data;
		}

		private bool Copy(Stream pFrom, Stream pTo, long pSize, FTPProgressDelegate pProgress)
		{
			byte[] buffer = new byte[BUFFER_SIZE];
			long pos = 0;
			int read;
			while ((read = pFrom.Read(buffer, 0, buffer.Length)) > 0)
			{
				pTo.Write(buffer, 0, read);
				pos += read;
				if (pProgress != null && !pProgress(pSize, pos))
				{
					return false;
				}
			}
			return true;
		}
	}
}
