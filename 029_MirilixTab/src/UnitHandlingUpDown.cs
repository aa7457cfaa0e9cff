/*
 * Holds a length as a number of points and shows it in the chosen Unit, with two decimals and a
 * unit suffix. UpdateText parses typed text into points, using the typed suffix or, if none is
 * recognised, the current Unit, and then rewrites Text. UpButton and DownButton first call
 * UpdateText so that a typed edit is picked up, then step by 0.1 of the current unit.
 * DisplayModify and Incrementify use the inverse factors of the parse, so the displayed text
 * parses back to about the same value.
 */
namespace Mirilix.Tab
{
	using System;
	using System.Windows.Forms;

	using Mirilix.SDK;

	/// <summary>
	/// Up/down control that parses and displays lengths in various units, keeping the value in points.
	/// </summary>
	public class UnitHandlingUpDown : System.Windows.Forms.DomainUpDown
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public UnitHandlingUpDown()
		{
			_internalValue = 0.0;
			// Text is not rendered here, so the box stays empty until a value is set or a button
			// is pressed.
			_unit = UnitHandlingEnum.Inches;
		}

		/// <summary>
		/// Count up the value.
		/// </summary>
		public override void UpButton()
		{
			// The result is ignored: if parsing fails, stepping continues from the last stored
			// value, so an empty box goes from 0 to "0.10\"".
			UpdateText();

			// Increment slightly.
			this._internalValue += this.Incrementify(0.1);
			this.Text = this.DisplayModify();
		}

		/// <summary>
		/// Count down the next value.
		/// </summary>
		public override void DownButton()
		{
			UpdateText();

			//Increment slightly.
			this._internalValue -= this.Incrementify(0.1);
			this.Text = this.DisplayModify();
		}

		public bool UpdateText()
		{
			try
			{
				string val = this.Text.Trim();
				string text = "";

				int locationSplit = -1;
				// Scans backwards for the last ASCII digit. Everything after it is the unit
				// suffix, so "2.5 cm" splits into "2.5" and "CM".
				for (int i = val.Length - 1; i >= 0; --i)
				{
					char c = val[i];
					if (c > '/' && c < ':')
					{
						locationSplit = i;
						break;
					}
				}

				// With no digit there is nothing to parse, and both the value and Text are left
				// unchanged.
				if (locationSplit == -1)
					return false;

				text = val.Substring(locationSplit + 1, val.Length - 1 - locationSplit).ToUpper().Trim();
				val = val.Substring(0, locationSplit + 1).Trim();

                // Malformed numbers such as "1-2" throw here; the catch returns false and leaves
                // the value untouched.
                double newValue = double.Parse(val, PushbuttonPub.NFI);

				switch (text)
				{
					case "\"":
					case "IN":
					case "INCH":
					case "INCHES":
                        _internalValue = newValue * 72.0;
                        break;
					case "CM":
                        _internalValue = newValue * 28.346456692913385; // (72.0 / 2.54)
                        break;
					case "MM": 
                        _internalValue = newValue * 2.834645669291339; // (72.0 / 2.54) / 10.0
                        break;
					case "PT": 
					case "POINT": 
					case "POINTS": 
                        _internalValue = newValue * 1.0;
                        break;
					case "PI":
					case "PICA":
					case "PICAS":
                        _internalValue = newValue * 12.0;
                        break;
					default:
						// A missing or unknown suffix is read in the current unit. For example,
						// "3" with Unit MM gives 3 × 2.8346 ≈ 8.50 pt.
						switch (this._unit)
						{
							case UnitHandlingEnum.Inches: 
                                _internalValue = newValue * 72.0;
                                break;
							case UnitHandlingEnum.CM : 
                                _internalValue = newValue * 28.346456692913385; // (72.0 / 2.54)
                                break;
							case UnitHandlingEnum.MM: 
                                _internalValue = newValue * 2.834645669291339; // (72.0 / 2.54) / 10.0
                                break;
							case UnitHandlingEnum.Points: 
                                _internalValue = newValue * 1.0;
                                break;
							case UnitHandlingEnum.Picas: 
                                _internalValue = newValue * 12.0;
                                break;
						}
						break;
				}

				// This converts the text to the current unit, so "1 in" typed while Unit is CM
				// shows "2.54 cm".
				this.Text = this.DisplayModify();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

        public const string DOUBLE_FORMAT = "0.00";

		/// <summary>
		/// Gets / Sets internal value.
		/// </summary>
		public double InternalValue
		{
			get { return this._internalValue; }
			set 
			{ 
				this._internalValue = value;
				// Setting the value always re-renders Text in the current unit.
				this.Text = this.DisplayModify();
			}
		}

		/// <summary>
		/// Enumeration of units.
		/// </summary>
		public enum UnitHandlingEnum
		{
			Inches,
			Picas,
			Points,
			MM,
			CM
		};

		/// <summary>
		/// Gets / Sets the unit used.
		/// </summary>
		public UnitHandlingEnum Unit
		{
			get { return _unit; }
			// Text is not refreshed here; the new unit appears at the next button press, parse or
			// value change.
			set { _unit = value; }
		}

		string DisplayModify()
		{
			string ret = "";
			double val = 0.0; 
			switch (_unit)
			{
				case UnitHandlingEnum.Inches: 
					// inch = points / 72
					val = _internalValue * 0.013888888888888888;
					break;
				case UnitHandlingEnum.CM: 
					// cm = points * (2.54 / 72)
					val = _internalValue * 0.035277777777777776;
					break;
				case UnitHandlingEnum.MM:
					// mm = points * (10 * 2.54 / 72)
					val = _internalValue * 0.35277777777777775;
					break;
				case UnitHandlingEnum.Points: 
					val = _internalValue * 1.0;
					break;
				case UnitHandlingEnum.Picas: 
					val = _internalValue * 0.08333333333333333;
					break;
			}
			// Each suffix, once trimmed and upper-cased, matches a case in UpdateText, so the text
			// round-trips.
			ret = val.ToString(DOUBLE_FORMAT, PushbuttonPub.NFI) + UnitString();

			return ret;
		}

		/// <summary>
		/// Converts an amount given in the current unit into points, using the same factors as the
		/// parse.
		/// </summary>
		double Incrementify(double _i)
		{
			double ret = 0.0;
			switch (_unit)
			{
				case UnitHandlingEnum.Inches: 
					ret = _i * 72.0;
					break;
				case UnitHandlingEnum.CM: 
					ret = _i * 28.346456692913385;
					break;
				case UnitHandlingEnum.MM: 
					ret = _i * 2.834645669291339;
					break;
				case UnitHandlingEnum.Points: 
					ret = _i * 1.0;
					break;
				case UnitHandlingEnum.Picas: 
					ret = _i * 12.0;
					break;
			}

			return ret;
		}
	
		string UnitString()
		{
			string ret = "\"";
			switch (_unit)
			{
				case UnitHandlingEnum.Inches: 
					ret = "\"";
					break;
				case UnitHandlingEnum.CM: 
					ret = " cm";
					break;
				case UnitHandlingEnum.MM: 
					ret = " mm";
					break;
				case UnitHandlingEnum.Points: 
					ret = " pt";
					break;
				case UnitHandlingEnum.Picas: 
					ret = " pi";
					break;
			}

			return ret;
		}

		/// <summary>
		/// Always stored in points (72 per inch), whatever Unit is shown.
		/// </summary>
		private double _internalValue;

		private UnitHandlingEnum _unit;
	}
}
