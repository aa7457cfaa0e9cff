using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

// Helpers of the tests that drive the settings dialogs: registry values kept and put back, a form's private field
// and method, a control found by its type, a form acted on once it shows, the message boxes shown meanwhile.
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

	public static object Call(object pObject, string pName, params object[] pArgs)
	{
		return pObject.GetType().GetMethod(pName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pObject, pArgs);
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

	// runs pAct on the form of type T once it shows (a modal dialog opened after this call)
	public static Timer WhenShown<T>(Action<T> pAct) where T : Form
	{
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f is T && f.Visible)
				{
					timer.Stop();
					pAct((T)f);
					return;
				}
			}
		};
		timer.Start();
		return timer;
	}

	// runs pOpen, which opens a dialog of type T: each time the dialog waits for the user, the next of pSteps acts on it
	// and its OK (AcceptButton) is pressed once, as a click would; the message boxes (and exception dialogs) shown
	// meanwhile are closed and their texts returned. Fails if the dialog closed before the last step.
	public static List<string> PressOk<T>(Action pOpen, params Action<T>[] pSteps) where T : Form
	{
		List<string> messages = new List<string>();
		int step = 0;
		Exception failed = null;
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach (Form f in new List<Form>(Application.OpenForms.Cast<Form>()))
			{
				FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (f.Visible && (text != null || f is ThreadExceptionDialog))
				{
					messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
					f.Close();
					return;
				}
			}
			foreach (Form f in new List<Form>(Application.OpenForms.Cast<Form>()))
			{
				if (!(f is T) || !f.Visible)
					continue;
				if (step == pSteps.Length || failed != null)
				{
					f.Close();	// kept open after the last OK
					return;
				}
				try
				{
					pSteps[step++]((T)f);
				}
				catch (Exception ex)
				{
					failed = ex;
					return;
				}
				f.BeginInvoke(new MethodInvoker(((Button)f.AcceptButton).PerformClick));
				return;
			}
		};
		timer.Start();
		try
		{
			pOpen();
		}
		finally
		{
			timer.Dispose();
		}
		if (failed != null)
			throw new Exception("In the dialog", failed);
		if (step < pSteps.Length)
			throw new Exception("The dialog closed after " + step + " of " + pSteps.Length + " OKs; messages: " + string.Join(" / ", messages));
		return messages;
	}

	// runs pAct, closing each form that opens meanwhile: their texts (a Mono message box keeps its own in a private field)
	public static List<string> Messages(Action pAct)
	{
		List<string> messages = new List<string>();
		Timer timer = new Timer();
		timer.Interval = 200;
		timer.Tick += delegate
		{
			foreach (Form f in new List<Form>(Application.OpenForms.Cast<Form>()))
			{
				FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
				f.Close();
			}
		};
		timer.Start();
		try
		{
			pAct();
		}
		finally
		{
			timer.Stop();
		}
		return messages;
	}
}
