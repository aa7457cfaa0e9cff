using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Mirilix.SDK.Tests")]
