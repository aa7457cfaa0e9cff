/*
 * Holds one static Hashtable shared process-wide; it stays null until assigned.
 */
using System.Collections;

internal class StateHolder
{
	internal static Hashtable Items;
}
