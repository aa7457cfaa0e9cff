/// <summary>
/// Sending method chosen in the e-mail settings dialog (index of its mode combo box).
/// </summary>
public enum ListSelection
{
	None	= 0,
	Client	= 1,
	SMTP	= 2
}
