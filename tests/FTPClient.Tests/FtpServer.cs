using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;

namespace FTPClient.Tests
{
	/// <summary>
	/// A local FTP server for the tests: pyftpdlib (Debian python3-pyftpdlib) on 127.0.0.1, a free port,
	/// user "tester" / "secret", writable, serving a fresh temporary folder.
	/// </summary>
	public sealed class FtpServer : IDisposable
	{
		public const string User = "tester";
		public const string Pass = "secret";
		private const string KeyServers = @"Software\Mirilix Software\Pushbutton PDF\FTP\Servers";

		public readonly string Root = Path.Combine(Path.GetTempPath(), "ftp-tests-" + Guid.NewGuid().ToString("N"));
		public readonly int Port;
		private readonly Process server;

		public FtpServer()
		{
			Directory.CreateDirectory(Root);
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			string python = File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";
			ProcessStartInfo start = new ProcessStartInfo(python,
				"-m pyftpdlib -i 127.0.0.1 -p " + Port + " -w -d \"" + Root + "\" -u " + User + " -P " + Pass);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			server = Process.Start(start);
			server.OutputDataReceived += delegate { };
			server.ErrorDataReceived += delegate { };
			server.BeginOutputReadLine();
			server.BeginErrorReadLine();

			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (TcpClient client = new TcpClient("127.0.0.1", Port))
					{
						return;
					}
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			throw new InvalidOperationException("pyftpdlib did not start (apt-get install python3-pyftpdlib)");
		}

		/// <summary>
		/// A server with project "site" in the Connect dialog's settings, working in the remote folder
		/// /&lt;name&gt; (created) and the local folder returned in pLocal (created). Returns the server name.
		/// </summary>
		public string AddProject(string pName, string pPass, bool pUpload, out string pLocal)
		{
			Directory.CreateDirectory(Path.Combine(Root, pName));
			pLocal = Path.Combine(Root, pName + "-local");
			Directory.CreateDirectory(pLocal);

			string server = "Test-" + pName;
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyServers + "\\" + server))
			{
				key.SetValue("URL", "127.0.0.1");
				key.SetValue("Port", Port.ToString());
			}
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyServers + "\\" + server + "\\site"))
			{
				key.SetValue("User", User);
				key.SetValue("RememberPass", "1");
				key.SetValue("Pass", Mirilix.SDK.Encryption.Encrypt(pPass));
				key.SetValue("RemoteDir", "/" + pName);
				key.SetValue("LocalFolder", pLocal);
				key.SetValue("Upload", pUpload ? "1" : "0");
			}
			return server;
		}

		public void Dispose()
		{
			try
			{
				server.Kill();
				server.WaitForExit(5000);
			}
			catch (InvalidOperationException)
			{
			}
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyServers, true))
			{
				if (key != null)
				{
					foreach (string name in key.GetSubKeyNames())
					{
						if (name.StartsWith("Test-"))
						{
							key.DeleteSubKeyTree(name);
						}
					}
				}
			}
			Directory.Delete(Root, true);
		}
	}
}
