using System;
using Microsoft.Win32;

/// <summary>
/// The Stapler's settings stores: typed, defaulted values under
/// HKCU\Software\Mirilix Software\Brewery\V45\Stapler ("1"/"0" for booleans, as 021's PluginProcess reads StayOnTop).
/// </summary>
public class AppConfig
{
	public const string KeyPath = "Software\\Mirilix Software\\Brewery\\V45\\Stapler";

	public static AppConfig AppSettings = new AppConfig(KeyPath);
	public static AppConfig RegistrySettings = new AppConfig(KeyPath);
	public static AppConfig RegistrySettings2 = new AppConfig(KeyPath);

	private string keyPath;

	private AppConfig(string keyPath)
	{
		this.keyPath = keyPath;
	}

	/// <summary>
	/// Reads a string value of a registry key; false if the key or value is missing.
	/// </summary>
	public static bool ReadValue(RegistryKey root, string subKey, string valueName, out string value)
	{
		value = null;
		try
		{
			RegistryKey key = root.OpenSubKey(subKey);
			if (key == null)
			{
				return false;
			}
			object data = key.GetValue(valueName);
			key.Close();
			if (data == null)
			{
				return false;
			}
			value = data.ToString();
			return true;
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("AppConfig.ReadValue", subKey + "\\" + valueName, exc);
		}
		return false;
	}

	// true if the value was found, false if the default was taken.
	public bool GetStringParm(string name, out string value, string defaultValue)
	{
		if (ReadValue(Registry.CurrentUser, keyPath, name, out value))
		{
			return true;
		}
		value = defaultValue;
		return false;
	}

	public bool GetIntParm(string name, out int value, int defaultValue)
	{
		string text;
		value = defaultValue;
		if (GetStringParm(name, out text, null) && int.TryParse(text, out value))
		{
			return true;
		}
		value = defaultValue;
		return false;
	}

	public bool GetIntParm(string name, out bool value, bool defaultValue)
	{
		int number;
		bool found = GetIntParm(name, out number, defaultValue ? 1 : 0);
		value = number != 0;
		return found;
	}

	public void GetValue(string name, out int value, int defaultValue)
	{
		GetIntParm(name, out value, defaultValue);
	}

	public void GetValue(string name, out bool value, bool defaultValue)
	{
		GetIntParm(name, out value, defaultValue);
	}

	public void SetParm(string name, string value)
	{
		try
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath);
			key.SetValue(name, value);
			key.Close();
		}
		catch (Exception exc)
		{
			AppHost.Logger.Err("AppConfig.SetParm", name, exc);
		}
	}

	public void SetParm(string name, bool value)
	{
		SetParm(name, value ? "1" : "0");
	}

	public void SetValue(string name, bool value)
	{
		SetParm(name, value);
	}
}
