using System;

namespace Mirilix.Office.Library
{
	/// <summary>
	/// The Office application an add-in runs in.
	/// </summary>
	public enum HostAppEnum
	{
		heExcel,
		hePowerPoint,
		heWord
	}
}
