/*
 * Entries has no initializer, so it stays null until some caller assigns a table.
 */
using System.Collections;

internal class RuntimeCache
{
	internal static Hashtable Entries;
}
