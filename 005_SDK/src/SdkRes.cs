/// <summary>
/// String table of the SDK assembly (log texts and registry paths of APageSetup).
/// </summary>
internal class SdkRes
{
	internal static string APageSetup_54 = "Mirilix.SDK.APageSetup.migrateGlobalPages()";
	internal static string APageSetup_56 = "Software\\Mirilix Software\\Pushbutton PDF\\PageSetup";
	internal static string APageSetup_57 = "Mirilix.SDK.APageSetup.GetConfigFolder()";
	internal static string APageSetup_58 = "\\Mirilix Software\\Pushbutton PDF\\PageSetup";
	internal static string APageSetup_59 = "Software\\Mirilix Software\\Pushbutton PDF\\PageSetup";
	internal static string APageSetup_60 = "Mirilix.SDK.APageSetup.UpdateGlobalFolder()";
	internal static string APageSetup_73 = "Mirilix.SDK.APageSetup.GlobalPageSetupNames";
	internal static string APageSetup_74 = "Mirilix.SDK.APageSetup.GetGlobalPageSetup()";
	internal static string APageSetup_75 = "Mirilix.SDK.APageSetup.SetGlobalPageSetup()";
	internal static string APageSetup_79 = "Mirilix.SDK.APageSetup.LoadGlobalPageSetups()";
	internal static string APageSetup_82 = "";
	internal static string APageSetup_87 = "The global page setup file cannot be written.";
	internal static string APageSetup_89 = "Mirilix.SDK.APageSetup.SaveGlobalPageSetups()";
}
