namespace Mirilix.Windows
{
	/// <summary>
	/// Reports an on/off state change (e.g. a panel shown or hidden).
	/// </summary>
	public delegate void BoolDelegate(bool pValue);
}
