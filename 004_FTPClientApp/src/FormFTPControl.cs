/*
 * Collects FTP connection settings from the embedded FTP control and hands them to the caller
 * through read-only properties. A connect, started by the button, by the control's send event or
 * automatically from ProcessShow, takes the current server and project, gets the password from the
 * project or a prompt, copies everything into the fields and hides the form with OK. ProcessParms
 * must run before ProcessShow: it selects the server and project from name=value arguments and
 * records a manifest path. ProcessManifest belongs after a connect, because it builds its paths
 * from localPath and then deletes the manifest.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

// SDK
using Mirilix.SDK;
using Mirilix.SDK.GUI;
using Mirilix.Utilities;

namespace FTPClientApp
{
	/// <summary>
	/// Summary description for FormFTPControl.
	/// </summary>
	public partial class FormFTPControl : Form
	{
		// private Members
		private Lager     log;
		private string    manifestFilename;
		/// <summary>
		/// Set only by ProcessParms after three parameters were handled without an exception; it
		/// makes ProcessShow try to connect before showing anything.
		/// </summary>
		private bool      processManifest   = false;
		private string    url  = "";
		private int       port = 21;
		private string    user = "";
		private string    pass = "";
		private string    remotePath = "/";
		private string    localPath  = "";
		private static string sModule = "FormFTPControl.";

		#region private Methods

		private void FTPControl_OnButtonValid(bool isValid)
		{
			this.buttonConnect.Enabled = isValid;
		}

		private void OnSend()
		{
			this.ButtonConnect_Click(null, null);
		}

		private void ButtonConnect_Click(object sender, EventArgs e)
		{
			try
			{
				this.ftpControl.OnOk();
				FTPControl.Server  server  = this.ftpControl.CurrentServer;
				FTPControl.Project project = this.ftpControl.CurrentProject;

				// NEW 2006.11.17
				if (! project.Upload)
				{
					// Dropping the manifest path here makes ProcessManifest return null for
					// projects that do not upload.
					manifestFilename = null;
				}

				// Get the Password
				string pass;
				if (project.RememberPass)
				{
					pass = project.Pass;
				}
				else
				{
					pass = this.ftpControl.PromptForPassword();
				}

				// A null password returns without setting DialogResult, so the form stays open and
				// the fields keep their earlier values.
				if(pass == null)
				{
					return;
				}

				// 2009.07.17
				this.url  = server.URL;
				this.port = server.Port;
				this.user = project.User;
				this.pass = pass;
				this.remotePath = project.RemoteDir;
				this.localPath  = project.LocalFolder;

				// results from this dialog
				this.DialogResult = DialogResult.OK;
				this.Hide();
			}
			catch(Exception exception)
			{
				// Abort lets callers tell a failed connect from Cancel; the error is only logged.
				this.DialogResult = DialogResult.Abort;
				log.Err(sModule + "ButtonConnect", null, exception);
			}
		}

		private void ButtonHelp_Click(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region Public Methods

		public string               URL             
		{
			get { return url; } 
		}

		public int                  Port            
		{
			get { return port; } 
		}

		public string               User            
		{
			get { return user; } 
		}

		public string               Pass            
		{
			get { return pass; } 
		}

		public string               RemotePath      
		{
			get { return remotePath; } 
		}

		public string               LocalPath       
		{
			get { return localPath; }
		}

		public void Clear()
		{
			try
			{
				this.url = "";
				this.port = 21;
				this.user = "";
				this.pass = "";
				this.remotePath = "/";
				this.localPath  = "";
				this.manifestFilename = null;
				this.processManifest = false;

			}
			catch(Exception e) 
			{
				this.log.Err(sModule + "Clear", null, e);
			}
		}

		public string[] ProcessManifest()
		{
			// Returns null when the manifest path is null, empty or names no existing file.
			if ((manifestFilename != null) 
				&& (manifestFilename.Length > 0)
				&& File.Exists(manifestFilename))
			{
				XmlTextReader manifestReader = null;

				try 
				{
					Hashtable hashtable = new Hashtable();

					TextReader textReader = new StreamReader(manifestFilename, System.Text.Encoding.UTF8);
					manifestReader   = new XmlTextReader(textReader);
					manifestReader.XmlResolver = null;
					XmlDocument doc  = new XmlDocument();
					doc.Load(manifestReader);

					XmlElement  root = doc.DocumentElement;
					XmlNodeList list = root.SelectNodes("DrawingInfo");

					foreach (XmlNode node in list)
					{
						XmlNode tmpNode = node.SelectSingleNode("FileName/text()");
						// Each decoded FileName is joined to localPath with a backslash, so
						// localPath must already be set by a connect; a DrawingInfo without
						// FileName yields just the folder plus "\", which File.Exists rejects.
						string fileName = localPath + @"\" + (tmpNode != null ? System.Web.HttpUtility.UrlDecode(tmpNode.Value) : "");

						// The hashtable serves as a set: duplicate and nonexistent paths are
						// dropped, and the returned order is unspecified.
						if ((File.Exists(fileName)) && (! hashtable.ContainsKey(fileName)))
						{
							hashtable.Add(fileName, null);										
						}
					}// end foreach (XmlNode node in list)

					manifestReader.Close();
					string[] keys = new string[hashtable.Keys.Count];
					hashtable.Keys.CopyTo(keys, 0);
					return keys;
				}
				catch(Exception exception)
				{
					log.Err(sModule + "ProcessManifest", null, exception);
				}
				finally
				{
					// Runs after the return as well, so the manifest is deleted whether parsing
					// succeeded or failed.
					try
					{
						if (manifestReader != null) manifestReader.Close();
						// Now delete the menfiest file
						File.Delete(manifestFilename);
					}
					catch(Exception exception) 
					{
						log.Err(sModule + "ProcessManifest", "Closing File", exception);
					}
				}
			}
			return null;
		}


		public void ProcessParms(string[] pParms) 
		{
			try 
			{
				// Any count other than three leaves processManifest false, so ProcessShow simply
				// shows the dialog.
				if (pParms.Length != 3) 
				{
					return;
				}

				log.Debug("ProcessParms", pParms[0]);
				log.Debug("ProcessParms", pParms[1]);
				log.Debug("ProcessParms", pParms[2]);

				string name;
				string value;
				string current_server = null;

				// We execute 2 times
				for (int i = 0; i < 2; i++)
				{
					foreach(string parm in pParms)
					{
						// A parameter without '=' gives -1 here, so Substring throws, the catch
						// logs it and processManifest stays false.
						int   where = parm.IndexOf('=');
						name  = parm.Substring(0, where);
						value = parm.Substring(where + 1);

						switch (name.ToLower())
						{
							case "server":
								current_server = value;
								// Open FTP Control and Set the Current Server
								ftpControl.GetServer(value);
								break;

							case "project":
								// If server is null get goout
								if (current_server == null)
								{
									// Inside the switch, continue moves on to the next parameter
									// of the foreach.
									continue;
								}
                                ftpControl.GetProject(current_server, value);
								break;

							case "manifest":
								manifestFilename = value;
								break;
						}
					}//end foreach(string parm in pParms)
				}//end for (int i = 0; i < 2; i++)

				//We have a server/project and a manifest file
				processManifest = true;

			}
			catch(Exception exception) 
			{
				log.Err(sModule + "ProcessParms", null, exception);
			}
		}

		/// <summary>
		/// Displays the data dialog.  
		/// </summary>
		public DialogResult ProcessShow(IWin32Window pOwner)
		{
            try
            {
                // If the automatic connect did not end with OK, the form falls back to a normal
                // modal dialog.
                if (processManifest)
                {
                    this.ButtonConnect_Click(null, null);
                    if (this.DialogResult == DialogResult.OK) 
                    {
                        return DialogResult.OK;
                    }
                }

                return this.ShowDialog(pOwner);
            }
            catch (Exception exception) 
            {
                log.Err(sModule + "ProcessShow", null, exception);
                return DialogResult.Abort;
            }
		}//end public DialogResult ProcessShow(IWin32Window pOwner)
		
		#endregion

	}  //  end public partial class FormFTPControl : System.Windows.Forms.Form
}  //  end namespace FTPClientApp
