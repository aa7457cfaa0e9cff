namespace Mirilix.SDK
{
	/// <summary>
	/// Paper orientation of a page setup (value "PageOrientation").
	/// </summary>
	public enum pbPaperOrientationEnu
	{
		pbPoPortrait	= 0,
		pbPoLandscape	= 1
	}
}
