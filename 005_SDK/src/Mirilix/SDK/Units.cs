namespace Mirilix.SDK
{
	/// <summary>
	/// Measurement unit of the current document, handed to the forms with their text boxes.
	/// </summary>
	public class Units
	{
		public enum BbUnits
		{
			Inches,
			Millimeters,
			Centimeters,
			Points
		}
	}
}
