/*
 * Declares two callback signatures that carry command text and return nothing.
 */
using Mirilix.Utilities;

namespace FTPClientApp
{
     public delegate void OnFTPClientDelegate(FTPClient pFtpClient, string pCommand);

     public delegate void OnCommandDelegate(string pCommandName, string[] pCommandItems);
} //namespace
