namespace Mirilix.SDK
{
	/// <summary>
	/// Paper size choice of a page setup (value "PlotSizeType").
	/// </summary>
	public enum pbPageSettingsPlotSizeEnu
	{
		DEFAULT	= 0,
		NAMED	= 1,
		CUSTOM	= 2
	}
}
