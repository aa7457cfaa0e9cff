/*
 * Runs a batch export: Main reads pairs of lines from a page-info file, starts a host application
 * through PushbuttonPub, and for each pair opens the first-line document, plots its filtered
 * sheets into a PubDoc and saves that to the second-line path. While Main works, ProgressWindow
 * shows a looping progress bar as a modal dialog on a separate thread. Captions and close requests
 * go through static fields that the dialog's timer polls, rather than through calls on the form.
 * ShowProgress has to run first so that SetCaption and RequestClose have a dialog to act on.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using Mirilix;
using Mirilix.SDK;
using Mirilix.Utilities;
using Microsoft.Win32;

/// <summary>
/// Single shared dialog driven entirely through static members, so callers never hold an instance.
/// </summary>
public class ProgressWindow : System.Windows.Forms.Form
    {
        // initialize as static so we don't get a cross-thread error.
        private static ProgressWindow NRBForm = new ProgressWindow();

        /// <summary>
        /// Written by RequestClose on the caller's thread and read by timer1_Tick on the dialog
        /// thread; ShowProgress clears it so a new dialog is not closed on its first tick.
        /// </summary>
        private static bool requestClose = false;
        private static IntPtr ownerHandle = (IntPtr)0;
		private static string captionText = "";
        private static Thread TheThread = new Thread(ThreadProc);

        static ProgressWindow()
        {
            // IsBackground means this thread does not by itself keep the process running.
            TheThread.Name = "NightRiderBar Daemon";
            TheThread.IsBackground = true;
        }

        public static void SetStayOnTop(bool value)
        {
            NRBForm.TopMost = value;
        }

        public static bool IsVisible
        {
            get
            {
                return NRBForm.Visible;
            }
        }

        public static void ShowProgress(string text, IntPtr hWnd)
        {
            captionText = text;
            ownerHandle = hWnd;
			NRBForm.progressBar1.Value = 0;
            requestClose = false;

            // Join blocks until the earlier dialog's ShowDialog has returned and its thread has
            // ended.
            if(TheThread.ThreadState == ThreadState.Running)
            {
                TheThread.Join();
            }

            // A Thread can be started only once, and ThreadState is compared as a whole value, so
            // any state other than plain Unstarted gets a fresh Thread running ThreadProc.
            if(TheThread.ThreadState != ThreadState.Unstarted)
            {
                TheThread = new Thread(ThreadProc);
            }
            TheThread.Start();
        }

        public static void SetCaption(string text)
        {
            captionText = text;
        }


        private static void ThreadProc()
        {
            NRBForm.Text = captionText;
            // Enabling the timer on this thread ties its Tick events to the message loop that
            // ShowDialog runs here, so timer1_Tick runs on the form's own thread.
            NRBForm.timer1.Enabled = true;
            // Blocks this thread until the form closes; Main passes a zero handle, so the owner
            // wraps zero.
            NRBForm.ShowDialog(new OwnerWindow(ownerHandle));
            // Stops the ticks so a later ShowProgress starts from a disabled timer.
            NRBForm.timer1.Enabled = false;
        }

        public static void RequestClose()
        {
            requestClose = true;
        }

		private System.Windows.Forms.ProgressBar progressBar1;

		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
        private ProgressWindow()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
			if( disposing && components != null) components.Dispose();
			base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProgressWindow));
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.timer1 = new System.Windows.Forms.Timer( this.components );
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(8, 8);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(304, 20);
			this.progressBar1.TabIndex = 0;
			// 
			// timer1
			// 
			this.timer1.Interval = 30;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// ProgressWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(320, 38);
			this.ControlBox = false;
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "NightRiderBar";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "NightRiderBar";
			this.Load += new System.EventHandler(this.ProgressWindow_Load);
			this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Every 30 ms: close if asked, copy a changed caption across, then advance the bar.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // If another thread has request I close, then do so.
            if(requestClose)
            {
                this.Close();
                return;
            }

            // Compared first so the title is only reassigned when the caller has changed
            // captionText.
            if(this.Text != captionText)
            {
                this.Text = captionText;
            }

			// No Maximum is set, so the ProgressBar default of 100 applies; the value climbs 0 to
			// 99 and wraps to 0 on reaching 100, one sweep per 100 ticks, about 3 seconds.
			this.progressBar1.Value = this.progressBar1.Value + 1;
			if(this.progressBar1.Value == 100)
			{
				this.progressBar1.Value = 0;
			}
        }

        private void ProgressWindow_Load(object sender, EventArgs e)
        {
            // Pinning both limits to the loaded size keeps the window from being resized.
            this.MinimumSize = this.Size;
            this.MaximumSize = this.Size;
        }

    }

    /// <SUMMARY>
    /// To our dialog into modal, we need a parent window. 
    /// </SUMMARY>
    public class OwnerWindow : IWin32Window
    {
        private IntPtr hWnd;
        /// <summary>
        /// Wraps a raw window handle as the IWin32Window that ShowDialog takes as its owner.
        /// </summary>
        public OwnerWindow(IntPtr hWnd)
        {
            this.hWnd = hWnd;
        }

        public IntPtr Handle
        {
            get { return hWnd; }
        }
    }

    public class BatchExporter 
    {
        [STAThread]
        private static int Main(string[] args)
        {
			Lager nlogger = new Lager();
			nlogger.Open("PluginProcess.log", "PluginProcess", "");
			nlogger.Begin("Main");

            try
            {
                PushbuttonPub pb = new PushbuttonPub();
                // Starts true, so if the setting is never read the outer finally writes true back.
                bool oldBookmarks = true;
                ANativeDoc doc = null;

                ArrayList indexArray = new ArrayList();
                ArrayList inFilesArray = new ArrayList();


                // Expects appName, friendly name, numeric product code and page-info path in that
                // order.
                if(args.Length < 4)
                {
					nlogger.End("-1");
                    return -1;
                }

                string appName = args[0];
                string friendlyAppName = args[1];
                int productCode = 0;
                // Never set from args, so the dialog's owner handle is zero.
                int parentHwnd = 0;

                try
                {
                    productCode = Int32.Parse(args[2]);
                }
                catch(Exception)
                {
					nlogger.End("-1");
                    return -1;
                }

                string pageInfo = args[3];

                // check that my page info exists.
                if(!File.Exists(pageInfo))
                {
					nlogger.End("-1");
                    return -1;
                }

                StreamReader input = new StreamReader(pageInfo);
                string line;
                // Lines are taken in pairs; with five lines, two pairs are stored and the fifth,
                // lacking a partner, is dropped.
                while((line = input.ReadLine()) != null)
                {
                    string line2 = input.ReadLine();
                    if(line2 == null)
                    {
                        break;
                    }
                
                    indexArray.Add(line);
                    inFilesArray.Add(line2);
                }
                input.Close();

                try
                {
                    nlogger.Debug(null, "Loading " + friendlyAppName);
                    ProgressWindow.ShowProgress("Loading " + friendlyAppName, new IntPtr(parentHwnd));

                    RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Mirilix Software\Brewery\V45\Stapler");
                    if(key != null)
                    {
                        // A key without a StayOnTop value reads as "1"; only a missing key leaves
                        // the window not topmost.
                        string tmp = (string)key.GetValue("StayOnTop", "1");
                        if(tmp == "1")
                        {
                            ProgressWindow.SetStayOnTop(true);
                        }
                        key.Close();
                    }

                    pbResult result = pb.CreateNativeApp(appName, productCode);
                    if(result != pbResult.pbSuccess)
                    {
                        pb.ReleaseNativeApp();
						nlogger.End("1");
                        return 1;
                    }

                    oldBookmarks = pb.Plugin.GlobalConversionSettings.GetBool("EnableBookmarks");
                    // Bookmarks are switched off for the whole batch and restored in the outer
                    // finally.
                    pb.Plugin.GlobalConversionSettings.Set("EnableBookmarks", false);

                    for(int i = 0 ; i < indexArray.Count ; i ++)
                    {
                        try
                        {
                            string inFile = Path.GetFileNameWithoutExtension((string)indexArray[i]);
                            nlogger.Debug(null, friendlyAppName + " is opening " + inFile);
                            ProgressWindow.SetCaption(friendlyAppName + " is opening " + inFile);

                            // Returning here still runs the per-document finally and the outer
                            // finally before Main exits.
                            doc = pb.Plugin.OpenDoc((string)indexArray[i]);
                            if(doc == null)
                            {
								nlogger.End("2");
                                return 2;
                            }

                            doc.Plugin.SetBatchEnabled();

                            PubDoc pubDoc = new PubDoc();

                            nlogger.Debug(null, "Loading "+friendlyAppName+" job options");
                            ProgressWindow.SetCaption("Loading " + friendlyAppName + " job options");

                            JobOpts jobOpts = pb.Plugin.GlobalConversionSettings.GetJobOptsCopy();

                            nlogger.Debug(null, friendlyAppName +" processing "+inFile);
                            ProgressWindow.SetCaption(friendlyAppName + " processing " + inFile);

                            string selSheets = pb.Plugin.PageDescriptor;

                            // With a PageDescriptor of "Layout", for example, the filter becomes
                            // "All Layouts".
                            string selFilter = @"All <X>s";
                            selFilter = selFilter.Replace("<X>", selSheets);
                            
                            // FilterSheets returns a list that is converted to the string array
                            // PlotLayoutToPubDoc takes.
                            string[] sht = (string[])doc.FilterSheets(selFilter).ToArray(typeof(string));

                            AddToPubDocResultEnu publishResult = doc.PlotLayoutToPubDoc(pubDoc,sht,jobOpts.Copy(),false,false,(System.Xml.XmlTextWriter)null,(string)null);
                            if(publishResult != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                            {
								nlogger.End("4");
                                return 4;
                            }

                            nlogger.Debug(null, friendlyAppName+" exporting "+inFile);
                            ProgressWindow.SetCaption(friendlyAppName + " exporting " + inFile);

                            string actualAppName = pb.Plugin.GlobalConversionSettings.AppName;
                            // CreateSubKey opens the key or creates it when absent.
                            key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Mirilix Software\Brewery\V45\" + actualAppName);
                            if(key != null)
                            {
                                // Keeps the prior OpenInViewer value, forces "0" for SaveAs, then
                                // restores it, deleting the value if it did not exist before.
                                string value = (string)key.GetValue("OpenInViewer");
                                key.SetValue("OpenInViewer", "0");
                                key.Flush();

                                pubDoc.ClearAnnotations();
                                pubDoc.SaveAs(0,productCode,(string)inFilesArray[i], actualAppName);

                                if(value != null)
                                {
                                    key.SetValue("OpenInViewer", value);
                                }
                                else
                                {
                                    key.DeleteValue("OpenInViewer");
                                }
                                key.Close();
                                
                            }

                        }
                        finally
                        {
                            // Runs on success and on the early returns; doc is checked because
                            // OpenDoc may have returned null.
                            if(doc != null)
                            {
                                doc.Plugin.ResetBatchEnabled();
                                doc.CloseDoc(false);
                                PushbuttonPub.ResetPrinterPageSize();
                                // Pumps pending window messages on the main thread after each
                                // document is closed.
                                Application.DoEvents();
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on every exit path from the inner try, including the early returns and
                    // exceptions, before the outer catch sees them.
                    if(ProgressWindow.IsVisible==true)
                    {
                        ProgressWindow.SetCaption(friendlyAppName + " Closing Down");
                    }

                    if(pb != null)
                    {
                        if(pb.Plugin != null)
                        {
                            pb.Plugin.GlobalConversionSettings.Set("EnableBookmarks", oldBookmarks);
                            pb.Plugin.QuitApp();
                        }

                        pb.ReleaseNativeApp();
                    }
                    pb = null;

                    if(ProgressWindow.IsVisible==true)
                    {
                        // The dialog closes on its next timer tick after this flag is set.
                        ProgressWindow.RequestClose();
                    }
                }
            }
            catch(Exception ex)
            {
				// Reached after the outer finally has already shut the host down.
				nlogger.Err(null, null, ex);
				nlogger.End("3");
                return 3;
            }

			nlogger.End("0");
            return 0;
        }
    }
