// Stand-in for the SolidWorks constants interop (Mirilix.Interop.sldconst, SolidWorks' swconst): only the enums the
// product's code uses. SolidWorks itself cannot run here.
namespace Mirilix.Interop.sldconst
{
	public enum swDocumentTypes_e
	{
		swDocNONE = 0,
		swDocPART = 1,
		swDocASSEMBLY = 2,
		swDocDRAWING = 3
	}

	public enum swLengthUnit_e
	{
		swMM = 0,
		swCM = 1,
		swMETER = 2,
		swINCHES = 3,
		swFEET = 4,
		swFEETINCHES = 5
	}
}
