using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Windows;

namespace FTPClientApp
{
	/// <summary>
	/// Summary description for FormPromptOverwrite.
	/// </summary>
	public partial class FormPromptOverwrite : Form
	{
		/// <summary>
		/// Both flags persist across calls until Reset, which the constructor calls.
		/// </summary>
		private bool buttonYesToAllValue;
		private bool buttonCancelValue;
		
        #region Private/Public Methods

        #region Private Methods
        private void ButtonYesToAll_Click(object sender, System.EventArgs e)
        {
            buttonYesToAllValue = true;
            DialogResult       = DialogResult.Yes;
        }

        private void ButtonCancel_Click(object sender, System.EventArgs e)
        {
            buttonCancelValue = true;
            // Cancel is reported as No. The flag makes every later call answer No without showing.
            DialogResult       = DialogResult.No;
        }
        #endregion

        #region Public Methods and Functions
        public void Reset()
        {
            // Clear the data
            this.buttonYesToAllValue = false;
            this.buttonCancelValue = false;
        }

		/// <summary>
		/// Yes means go ahead with the transfer. The saved flags are checked before anything else.
		/// A missing remote item means an upload proceeds and a download does not. A missing local
		/// file means the reverse.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner, string pFileName, FTPClientItem pRemoteItem, bool pUpload)
		{
			try 
			{
				// Check the old dialog button value
				if (buttonCancelValue == true) return DialogResult.No;
				if (buttonYesToAllValue == true) return DialogResult.Yes;

				// Check the incoming file
				if (pRemoteItem == null) 
				{
					if (pUpload) return DialogResult.Yes;
					else return DialogResult.No;
				}

				// Check to see if we can get the file
				if (!File.Exists(pFileName))
				{
					if (pUpload) return DialogResult.No;
					else return DialogResult.Yes;
				}
			
				string localName = Path.GetFileName(pFileName);
		
				// Set the file name
				this.labelFileName.Text = "'" + localName + "'";

				//if the window is up we have something to Say!
				string fileLength = null;
				string remoteSize = null;

				//Get the current local file size
				FileInfo fileInfo = new FileInfo(pFileName);

				// Double Check the lengths
				if (fileInfo.Length> 1024)//Kb 
				{
					// Sizes above 1024 bytes are truncated to whole KB, so 1536 gives "1 KB" and
					// 2621440 gives "2,560 KB". From 1 to 1024 bytes shows "1 KB", and zero shows
					// "0 KB".
					fileLength = (fileInfo.Length / 1024).ToString("#,0") + " KB";//Kb 
				}
				else if (fileInfo.Length> 0)//Kb 
				{
					fileLength = "1" + " KB";
				}
				else
				{
					fileLength = "0" + " KB";
				}

				if (pRemoteItem.Size > 1024)//Kb 
				{
					remoteSize = (pRemoteItem.Size / 1024).ToString("#,0") + " KB";//Kb 
				}
				else if (pRemoteItem.Size > 0)
				{
					remoteSize = "1" + " KB";//Kb 
				}
				else
				{
					remoteSize = "0" + " KB";
				}

				// On upload the local file is the new one and the remote file is the current one;
				// on download the roles swap.
				if (pUpload)
				{ 
					// Find File size and date and who is teh first and second files
					this.labelSizeNew.Text    = fileLength;
					this.labelDateNew.Text    = "modified: " + fileInfo.LastWriteTime.ToString("F");

					this.labelSizeCurrent.Text = remoteSize;
					this.labelDateCurrent.Text = "modified: " + pRemoteItem.DTStamp.ToString("F");
				}
				else
				{
					this.labelSizeCurrent.Text = fileLength;
					this.labelDateCurrent.Text = "modified: " + fileInfo.LastWriteTime.ToString("F");

					this.labelSizeNew.Text    = remoteSize;
					this.labelDateNew.Text    = "modified: " + pRemoteItem.DTStamp.ToString("F");
				}

				// Get the icon for the file
				string ext = Path.GetExtension(pFileName);
				IconIndex iconIndex = Iconinator.Icons.GetIconIndex (false, ext);
				this.pictureBoxFileCurrent.Image = Iconinator.Icons.IconImageListLarge.Images[iconIndex.LargeIcon];
				// Both sides show the icon for the local file's extension.
				this.pictureBoxFileNew.Image     = this.pictureBoxFileCurrent.Image;

				// Show the dialog
				return this.ShowDialog(owner);
			}
			catch(Exception exception) 
			{
				FormRalroZo.log.Err("FormPromptOverwrite.ShowDialog", null, exception);
				// An error answers Cancel, which the Cancel button never returns.
				return DialogResult.Cancel;
			}
		}
        #endregion

        #endregion

    }  //  end public partial class FormPromptOverwrite : System.Windows.Forms.Form
}  //  end namespace FTPClientApp
