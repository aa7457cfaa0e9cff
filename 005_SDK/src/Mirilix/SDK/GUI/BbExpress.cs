using System.Windows.Forms;
using System.Xml;

namespace Mirilix.SDK.GUI
{
    /// <summary>
    /// Interface defining functions for plugin.
    /// </summary>
    public interface IBbExpressPanel
    {
        /// <summary>
        /// OK for the panel being hosted.
        /// </summary>
        void OnOk();
        /// <summary>
        /// Help for the panel being hosted.
        /// </summary>
        void OnHelp();
        /// <summary>
        /// OK. Print. Send to Printer. Whatever text is needed to indicate an active panel.
        /// </summary>
        /// <returns></returns>
        string GetButtonText();
        /// <summary>
        /// Tells the plugin it can start its activity.
        /// </summary>
        /// <param name="pHwnd"></param>
        /// <param name="pPDFCount"></param>
        /// <returns></returns>
        bool Start(int pHwnd, int pPDFCount);
        /// <summary>
        /// Submits the panel being hosted.
        /// </summary>
        /// <param name="pHwnd"></param>
        /// <returns></returns>
		bool Submit(int pHwnd);
        /// <summary>
        /// Cancels the panel being hosted.
        /// </summary>
        /// <param name="pHwnd"></param>
        /// <param name="pError"></param>
        /// <returns></returns>
        bool Cancel(int pHwnd, bool pError);
		/// <summary>
		/// Whether the file should be opened in the viewer.
		/// </summary>
        bool OpenInViewer { get; }
        /// <summary>
        /// Whether the files should be processed.
        /// </summary>
        bool ProcessFiles { get; }
        /// <summary>
        /// Indicates that the file type will always be PDF.
        /// </summary>
        bool PDFOnly { get; }
        string OrderTempDir { get; }
        /// <summary>
        /// XML data file writer.
        /// </summary>
        XmlTextWriter XmlDataFile { get; }        
        void Switch();
        /// <summary>
        /// Indicates whether the button has valid results or not.
        /// </summary>
        event OnButtonValidDelegate OnButtonValid;
        /// <summary>
        /// A given panel is finished and wants you to know.
        /// </summary>
        event OnSendDelegate OnSend;
    }

    /// <summary>
    /// Is there a valid job?
    /// </summary>
    /// <param name="state"></param>
    public delegate void OnButtonValidDelegate(bool state);
    /// <summary>
    /// This panel has been submitted
    /// </summary>
    public delegate void OnSendDelegate();
}
