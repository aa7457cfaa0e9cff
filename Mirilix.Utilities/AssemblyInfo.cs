using System.Runtime.CompilerServices;

// The message lookup (BBMsgBox.GetMessage) is tested without showing a message box
[assembly: InternalsVisibleTo("Mirilix.Utilities.Tests")]
