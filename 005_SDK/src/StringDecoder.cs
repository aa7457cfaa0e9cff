/// <summary>
/// Decode XORs each character with 90 and returns the interned result, so decoding twice gives back
/// the input. An empty input gives an empty string, and a null input throws.
/// </summary>
internal static class StringDecoder
{
	internal static string Decode(string encoded)
	{
		char[] chars = encoded.ToCharArray();
		for (int i = chars.Length - 1; i >= 0; i--)
		{
			chars[i] = (char)(chars[i] ^ 90);
		}
		return string.Intern(new string(chars));
	}
}
