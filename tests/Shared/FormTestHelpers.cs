using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

// Helpers of the tests that drive the settings dialogs: registry values kept and put back, a form's private field,
// a control found by its type.
public static class FormTestHelpers
{
	public static Dictionary<string, object> Snapshot(string pKey)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		RegistryKey key = Registry.CurrentUser.OpenSubKey(pKey);
		if (key != null)
		{
			foreach (string name in key.GetValueNames())
				values[name] = key.GetValue(name);
			key.Close();
		}
		return values;
	}

	public static void Restore(string pKey, Dictionary<string, object> pValues)
	{
		RegistryKey key = Registry.CurrentUser.CreateSubKey(pKey);
		foreach (string name in key.GetValueNames())
			if (!pValues.ContainsKey(name))
				key.DeleteValue(name);
		foreach (KeyValuePair<string, object> value in pValues)
			key.SetValue(value.Key, value.Value);
		key.Close();
	}

	public static T Field<T>(object pObject, string pName)
	{
		return (T)pObject.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
	}

	public static T Find<T>(Control pParent) where T : Control
	{
		foreach (Control c in pParent.Controls)
		{
			T found = c as T ?? Find<T>(c);
			if (found != null)
				return found;
		}
		return null;
	}
}
