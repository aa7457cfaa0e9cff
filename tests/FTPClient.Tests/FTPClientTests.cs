using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using FTPClientApp;
using Mirilix.Windows;
using Xunit;
using static FormTestHelpers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FTPClient.Tests
{
	/// <summary>
	/// The FTP client's jobs against a local FTP server. The licence check (RegStein) refuses, so each test
	/// creates the main form the check guards and starts it as Main does (StartApplication with the command line).
	/// </summary>
	public class FTPClientTests : IClassFixture<FtpServer>
	{
		private readonly FtpServer server;

		public FTPClientTests(FtpServer pServer)
		{
			server = pServer;
			Iconinator.InitializeIconinator();
		}

		// The main form started with "server= project= manifest=" and connected as its timer does
		private FormRalroZo Connect(string pServer, string pManifest)
		{
			FormRalroZo form = new FormRalroZo("", 102);
			Call(form, "StartApplication", (object)new string[] { "server=" + pServer, "project=site", "manifest=" + pManifest });
			Field<PanelFTPClient>(form, "panelFTPClient").ConnectToServer();
			return form;
		}

		// ListViewItemComparer is internal to the program, in the global namespace
		private static IComparer Comparer(int pColumn, bool pInverted)
		{
			return (IComparer)Activator.CreateInstance(typeof(FormRalroZo).Assembly.GetType("ListViewItemComparer"), pColumn, pInverted);
		}

		private static string SiteLog(FormRalroZo pForm)
		{
			return Field<TextBox>(pForm, "textBoxSiteLog").Text;
		}

		private static FTPClientItem RemoteItem(FormRalroZo pForm, string pName)
		{
			foreach (FTPClientItem item in Field<ListView>(Field<PanelFTPClient>(pForm, "panelFTPClient"), "listView").Items)
			{
				if (item.Name == pName)
				{
					return item;
				}
			}
			return null;
		}

		[Fact]
		public void Connect_ListsRemoteFolder_ThenLogsOut()
		{
			string local;
			string name = server.AddProject("connect", FtpServer.Pass, false, out local);
			File.WriteAllText(Path.Combine(server.Root, "connect", "a.txt"), "a");
			Directory.CreateDirectory(Path.Combine(server.Root, "connect", "sub"));

			using (FormRalroZo form = Connect(name, "none.xml"))
			{
				Assert.Equal("FTP://127.0.0.1", Field<Label>(form, "labelRemoteFTP").Text);
				Assert.Equal(local, Field<PanelExplorer>(form, "panelExplorer").FolderPath);
				Assert.Contains("230 ", SiteLog(form));
				Assert.False(RemoteItem(form, "a.txt").IsDir);
				Assert.True(RemoteItem(form, "sub").IsDir);
				Assert.NotNull(RemoteItem(form, ".."));

				Call(form, "menuItemDisconnect_Click", null, EventArgs.Empty);
				Assert.Equal("FTP:", Field<Label>(form, "labelRemoteFTP").Text);
				Assert.Contains("221 ", SiteLog(form));
			}
		}

		[Fact]
		public void WrongPassword_ShowsRefusalInSiteLog()
		{
			string local;
			string name = server.AddProject("wrongpass", "wrong", false, out local);

			using (FormRalroZo form = Connect(name, "none.xml"))
			{
				Assert.Contains("530 ", SiteLog(form));
				Assert.Equal("FTP:", Field<Label>(form, "labelRemoteFTP").Text);
				Assert.True(Field<MenuItem>(form, "menuItemFTPConnect").Enabled);
			}
		}

		[Fact]
		public void Upload_StoresFilesWithProgress()
		{
			string local;
			string name = server.AddProject("upload", FtpServer.Pass, false, out local);
			File.WriteAllText(Path.Combine(local, "one.txt"), "one");
			File.WriteAllText(Path.Combine(local, "two.txt"), new string('2', 5000));

			using (FormRalroZo form = Connect(name, "none.xml"))
			{
				Call(form, "panelExplorer_OnUpload", "Upload", new string[] { Path.Combine(local, "one.txt"), Path.Combine(local, "two.txt") });

				Assert.Equal("one", File.ReadAllText(Path.Combine(server.Root, "upload", "one.txt")));
				Assert.Equal(5000, new FileInfo(Path.Combine(server.Root, "upload", "two.txt")).Length);
				Assert.Equal(1f, Field<float>(form, "longFilesSize"));
				Assert.NotNull(RemoteItem(form, "two.txt"));
			}
		}

		[Fact]
		public void Download_IntoLocalFolder()
		{
			string local;
			string name = server.AddProject("download", FtpServer.Pass, false, out local);
			File.WriteAllText(Path.Combine(server.Root, "download", "remote.txt"), "remote");

			using (FormRalroZo form = Connect(name, "none.xml"))
			{
				Call(form, "panelExplorer_OnDownload", "Download", new string[] { "remote.txt" });

				Assert.Equal("remote", File.ReadAllText(Path.Combine(local, "remote.txt")));
			}
		}

		[Fact]
		public void Rename_RenamesRemoteFile_OrReturnsServerError()
		{
			string local;
			string name = server.AddProject("rename", FtpServer.Pass, false, out local);
			File.WriteAllText(Path.Combine(server.Root, "rename", "old.txt"), "x");

			using (FormRalroZo form = Connect(name, "none.xml"))
			{
				FTPClientItem item = RemoteItem(form, "old.txt");
				Assert.Null(item.Rename("new.txt"));
				Assert.True(File.Exists(Path.Combine(server.Root, "rename", "new.txt")));

				File.Delete(Path.Combine(server.Root, "rename", "new.txt"));
				Assert.StartsWith("550", item.Rename("newer.txt"));
			}
		}

		[Fact]
		public void Upload_OverExistingFile_AsksAndKeepsItOnNo()
		{
			string local;
			string name = server.AddProject("overwrite", FtpServer.Pass, false, out local);
			File.WriteAllText(Path.Combine(server.Root, "overwrite", "same.txt"), "remote");
			File.WriteAllText(Path.Combine(local, "same.txt"), "local");

			using (FormRalroZo form = Connect(name, "none.xml"))
			{
				bool asked = false;
				Timer timer = WhenShown<FormPromptOverwrite>(delegate(FormPromptOverwrite open)
				{
					asked = true;
					Field<Button>(open, "buttonNo").PerformClick();
				});
				Call(form, "panelExplorer_OnUpload", "Upload", new string[] { Path.Combine(local, "same.txt") });
				timer.Dispose();

				Assert.True(asked);
				Assert.Equal("remote", File.ReadAllText(Path.Combine(server.Root, "overwrite", "same.txt")));
			}
		}

		[Fact]
		public void Manifest_UploadsListedFiles_AndDeletesManifest()
		{
			string local;
			string name = server.AddProject("manifest", FtpServer.Pass, true, out local);
			File.WriteAllText(Path.Combine(local, "my drawing.pdf"), "pdf");
			string manifest = Path.Combine(server.Root, "manifest.xml");
			// the plug-ins write the file names URL-encoded
			File.WriteAllText(manifest, "<Manifest><DrawingInfo><FileName>my+drawing.pdf</FileName></DrawingInfo>"
				+ "<DrawingInfo><FileName>missing.pdf</FileName></DrawingInfo></Manifest>");

			using (FormRalroZo form = Connect(name, manifest))
			{
				Assert.Equal("pdf", File.ReadAllText(Path.Combine(server.Root, "manifest", "my drawing.pdf")));
				Assert.False(File.Exists(manifest));
			}
		}

		[Theory]
		[InlineData("-rw-r--r--   1 owner    staff        2048 Dec 11 01:44 report.pdf", "report.pdf", false, 2048, "owner", "staff")]
		[InlineData("-rw-r--r--   1 1000     1000         4096 Jan  2  2024 data.bin", "data.bin", false, 4096, "1000", "1000")]
		[InlineData("-rw-r--r--   1 owner    staff  3221225472 Jan  2  2024 disk.iso", "disk.iso", false, 3221225472L, "owner", "staff")]
		[InlineData("-rw-rw-rw-   1 owner         512 Mar 14 09:30 nogroup.txt", "nogroup.txt", false, 512, "owner", "")]
		[InlineData("d [RWCEAFMS] supervisor        512 Jan 16 18:53 login", "login", true, 512, "supervisor", null)]
		[InlineData("drwxrwxr-x               folder        2 May 10  1996 network", "network", true, 2, null, null)]
		[InlineData("05-24-07  01:25PM       <DIR>          Projects", "Projects", true, 0, null, null)]
		[InlineData("05-24-07  01:25PM                12345 read me.txt", "read me.txt", false, 12345, null, null)]
		[InlineData("lrwxrwxrwx   1 owner    staff          11 Dec 11 01:44 latest -> releases/42", "latest", true, 11, "owner", "staff")]
		public void StringsToItems_ParsesListingFormats(string pLine, string pName, bool pDir, long pSize, string pUser, string pGroup)
		{
			FTPClientItem[] items = FTPClientItem.StringsToItems(new string[] { pLine, "short line" }, new Mirilix.Utilities.FTPClient("127.0.0.1", 21));

			Assert.Single(items);
			Assert.Equal(pName, items[0].Name);
			Assert.Equal(pDir, items[0].IsDir);
			Assert.Equal(pSize, items[0].Size);
			Assert.Equal(pUser, items[0].User);
			Assert.Equal(pGroup, items[0].Group);
			Assert.NotEqual(DateTime.MinValue, items[0].DTStamp);
		}

		[Fact]
		public void Comparer_SortsParentThenFoldersThenByColumn()
		{
			FTPClientItem[] items = FTPClientItem.StringsToItems(new string[] {
				"-rw-r--r--   1 owner    staff         300 Dec 11 01:44 b.txt",
				"-rw-r--r--   1 owner    staff         100 Dec 11 01:44 c.txt",
				"drwxr-xr-x   2 owner    staff        4096 Dec 11 01:44 zdir",
				"-rw-r--r--   1 owner    staff         200 Dec 11 01:44 a.txt",
				"drwxr-xr-x   2 owner    staff        4096 Dec 11 01:44 .." }, new Mirilix.Utilities.FTPClient("127.0.0.1", 21));

			Array.Sort(items, Comparer(1, false));
			Assert.Equal(new string[] { "..", "zdir", "c.txt", "a.txt", "b.txt" }, Array.ConvertAll(items, i => i.Name));

			Array.Sort(items, Comparer(0, true));
			Assert.Equal(new string[] { "..", "c.txt", "b.txt", "a.txt", "zdir" }, Array.ConvertAll(items, i => i.Name));
		}
	}
}
