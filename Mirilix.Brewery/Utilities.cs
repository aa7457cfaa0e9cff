using System;
using System.IO;
using Microsoft.Win32;
using Mirilix.Stubs;

namespace Mirilix.Brewery
{
	/// <summary>
	/// Brewery helpers: temp files and the Mirilix PDF printer.
	/// </summary>
	public class Utilities
	{
		/// <summary>
		/// The Mirilix PDF printer as Windows lists it (HKCU\...\Windows NT\CurrentVersion\Devices).
		/// </summary>
		public class PrinterInfo
		{
			public string Name
			{
				get { return PdfPrinter.Name; }
			}

			// Installing the printer lists it among the user's devices, on its port.
			public void Install()
			{
				RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Devices");
				key.SetValue(Name, "winspool,MIRILIX:");
				key.Close();
			}
		}

		public PrinterInfo Printer = new PrinterInfo();

		public static string GetTempFile()
		{
			return Path.GetTempFileName();
		}
	}
}
