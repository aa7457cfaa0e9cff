/*
 * Converts a DWF drawing to PDF by running an external program and then collecting the PDF files
 * it wrote. Both paths reach the program through a temporary text file whose quoted path is the
 * program's only argument. The program's location comes from a value under the local machine
 * registry. Only exit code 0 leads on to scanning for numbered output files beside pdf_path. The
 * finally block logs any exit-code message and deletes the temporary file.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Specialized;
using Mirilix.Brewery;
using Mirilix.Utilities;
using Microsoft.Win32;


	class  DwfConverter
	{
		internal DwfConverter()
		{
		}


		public StringCollection Convert(string dwf_path, string pdf_path)
		{
			// The temporary argument file is removed in the finally block, whether the method
			// returns early, finishes or throws.
			string tempin = Mirilix.Brewery.Utilities.GetTempFile();

			string eMessage = null;
			StringCollection files = new StringCollection();
			try
			{
                // Writes two lines, the DWF path first and the PDF path second, and closes the
                // file before the external program starts.
                using (Stream file = File.Create(tempin))
                {
                    StreamWriter input = new StreamWriter(file);
                    input.WriteLine(dwf_path);
                    input.WriteLine(pdf_path);
                    input.Close();
                    file.Close();
                }
                {

                    ProcessStartInfo info = new ProcessStartInfo();

                    // The quotes keep a temporary path that contains spaces as a single argument.
                    info.Arguments = "\"" + tempin + "\"";


                    RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD\DWF");
                    if (key != null)
                    {
                        info.FileName = (String)key.GetValue("BBDWFPrint");
                    }

                    AppHost.Logger.Debug("DwfConverter.Convert", "HKLM\\Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD\\DWF\\BBDWFPrint=" + info.FileName);

                    Process p;
                    // If Process.Start returns null, the scan is skipped and an empty collection
                    // is returned with nothing logged.
                    if ((p = Process.Start(info)) != null)
                    {
                        p.WaitForExit();

                        // Only 0 counts as success; every other code sets eMessage and returns the
                        // still-empty collection, and the finally block then logs that message.
                        switch (p.ExitCode)
                        {
                            case -1:
                                eMessage = "PrintDWF.exe returned error=Invalid arguments.";
                                return files;
                            case 0:
                                break;
                            case 2:
                                eMessage = "PrintDWF.exe returned error code=File Not Found.";
                                return files;
                            case 3:
                                eMessage = "PrintDWF.exe returned error code=Exception.";
                                return files;
                            case 4:
                                eMessage = "PrintDWF.exe returned error code=Page Not Found.";
                                return files;
                            case 5:
                                eMessage = "PrintDWF.exe returned error code=Printer Not Found.";
                                return files;
                            default:
                                eMessage = "PrintDWF.exe returned error code=Unknown error code.";
                                return files;

                        }

                        // Example: for pdf_path C:\out\a.pdf, pre is C:\out\a and suffix is .pdf,
                        // so the loop checks C:\out\a_1_0.pdf and then C:\out\a_1_3.pdf before
                        // moving on to index 2.
                        int i = 1;

                        string pre = Path.GetDirectoryName(pdf_path) + @"\" +
                            Path.GetFileNameWithoutExtension(pdf_path);
                        string suffix = Path.GetExtension(pdf_path);
                        string file0, file1;
                        do
                        {
                            bool found = false;
                            file0 = pre + "_" + i + "_0" + suffix;
                            file1 = pre + "_" + i + "_3" + suffix;
                            // The _0 name wins over the _3 name for the same index. The scan ends
                            // at the first index where neither exists, so any files after a gap
                            // are not returned.
                            if (File.Exists(file0))
                            {
                                files.Add(file0);
                                i++;
                                found = true;

                            }
                            else if (File.Exists(file1))
                            {
                                files.Add(file1);
                                i++;
                                found = true;
                            }
                            if (!found) break;

                        } while (true);


                    }



                }//End Local Scope
			}
			finally
			{
				// eMessage is set only for nonzero exit codes; exceptions pass through after the
				// cleanup below.
				if (eMessage != null )
				{
					AppHost.Logger.Log("DwfConverter.Convert()", eMessage);
				}
				if (File.Exists(tempin))
				{
					File.Delete(tempin);
				}
				
				
			}

			return files;
			


		}


	}//end class
