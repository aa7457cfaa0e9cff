using System;

namespace Mirilix.Utilities.GUI
{
	/// <summary>
	/// What work run by FormProgress.ProgressShow gets as its state: progress, text,
	/// the user's cancel request and the work's result (0 = done, 1 = cancelled, &lt; 0 = error).
	/// </summary>
	public interface IProgressCallback
	{
		void Begin(int pMin, int pMax);
		void End();
		void SetText(string pText);
		void Increment(double pValue);
		bool IsAborting { get; }
		int Result { get; set; }
	}
}
