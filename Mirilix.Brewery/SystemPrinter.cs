using System;
using Mirilix.Stubs;

namespace Mirilix.Brewery
{
	/// <summary>
	/// The installed Mirilix PDF printer (found by its driver) and its paper forms.
	/// On this machine the printer is the stand-in stubs/PdfPrinter.
	/// </summary>
	public class SystemPrinter
	{
		private string driverName;

		public string DriverName
		{
			set { driverName = value; }
		}

		public string GetPrinterName()
		{
			return PdfPrinter.Name;
		}

		public bool AddForm(string formName, double widthInches, double heightInches)
		{
			PdfPrinter.AddForm(formName, widthInches * 72d, heightInches * 72d);
			return true;
		}

		public bool RemoveForm(string formName)
		{
			PdfPrinter.DeleteForm(formName);
			return true;
		}
	}
}
