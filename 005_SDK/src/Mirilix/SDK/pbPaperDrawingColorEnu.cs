namespace Mirilix.SDK
{
	/// <summary>
	/// Drawing colour of a page setup (value "DrawingColor", "1" = black and white).
	/// </summary>
	public enum pbPaperDrawingColorEnu
	{
		COLOR		= 0,
		MONOCHROME	= 1
	}
}
