using System;

namespace Mirilix.Registration
{
	/// <summary>
	/// The product licence check. It picks the product code to check among the codes a program accepts
	/// and decides whether the program may run. The product's registration scheme (serial numbers,
	/// unlock codes) is not part of this source, so no registration can be validated here:
	/// the check stays in force and refuses. No key, code, switch or setting passes it.
	/// </summary>
	public class RegStein
	{
		private const string NOT_REGISTERED = "This copy of Pushbutton PDF is not registered (product code {0}).";

		public RegStein()
		{
		}

		/// <summary>
		/// The product code to check: the primary code if the program accepts it, else the first code it accepts.
		/// </summary>
		public int FindBestCode(int pPrimaryCode, int[] pValidCodes)
		{
			if (pValidCodes == null || pValidCodes.Length == 0)
			{
				return pPrimaryCode;
			}
			if (Array.IndexOf(pValidCodes, pPrimaryCode) > -1)
			{
				return pPrimaryCode;
			}
			return pValidCodes[0];
		}

		/// <summary>
		/// Checks the registration of the product code within the calling process.
		/// Returns whether the program may run: never, as no registration can be validated.
		/// </summary>
		public bool ShowInProcess(int pHwnd, bool pSilent, int pCode)
		{
			if (!pSilent)
			{
				Console.Error.WriteLine(String.Format(NOT_REGISTERED, pCode));
			}
			return false;
		}

		/// <summary>
		/// The serial number registered for the product code: none.
		/// </summary>
		public string GetSerialNumber(int pCode)
		{
			return "";
		}
	}
}
