using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Mirilix.SDK
{
	/// <summary>
	/// Reversible encryption of the PDF passwords kept in the registry (base64 text).
	/// </summary>
	public class Encryption
	{
		private static readonly byte[] Key = Encoding.ASCII.GetBytes("Mirilix.SDK.PdfEncryption.Key.32");
		private static readonly byte[] IV = Encoding.ASCII.GetBytes("Mirilix.SDK.IV16");

		public static string Encrypt(string pText)
		{
			if (pText == null || pText.Length == 0)
				return "";

			using (Rijndael alg = Rijndael.Create())
			using (ICryptoTransform t = alg.CreateEncryptor(Key, IV))
			{
				byte[] data = Encoding.UTF8.GetBytes(pText);
				return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
			}
		}

		public static string Decrypt(string pText)
		{
			if (pText == null || pText.Length == 0)
				return "";

			using (Rijndael alg = Rijndael.Create())
			using (ICryptoTransform t = alg.CreateDecryptor(Key, IV))
			{
				byte[] data = Convert.FromBase64String(pText);
				return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
			}
		}
	}
}
