/*
 * Picks the top-level window whose title best matches a search string by enumerating windows
 * through user32 and scoring each one. FindBestWindow stores the search title, then EnumWindows
 * calls EnumCallback for every window; each titled window is scored by ScoreMatch plus bonuses,
 * and the highest score so far is kept in bestWindow and bestScore. These fields persist between
 * searches, so Reset must run before a new search or an earlier high score still wins. Static
 * helpers map a window handle to its owning process.
 */
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.ComponentModel;
using System.Text;
using System;

public class WindowMatcher
{
	private int bestWindow;
	private int bestScore;
	private string searchTitle;

	//
	// Call back function
	//
	public delegate bool WindowEnumProc(int hWnd, int lParam);

	//
	// USER32.DLL
	//
	[DllImport("user32.dll", EntryPoint = "SendMessage")]
	private static extern int SendMessage(int hWnd, int msg, int wParam, int lParam);
	[DllImport("user32", EntryPoint = "GetWindowThreadProcessId")]
	private static extern int GetWindowThreadProcessId(int hWnd, ref int processId);
	[DllImport("user32.dll", EntryPoint = "EnumWindows")]
	private static extern int EnumWindows(WindowEnumProc callback, int lParam);
	[DllImport("user32.dll", EntryPoint = "GetWindowText")]
	private static extern int GetWindowText(int hWnd, System.Text.StringBuilder text, int maxCount);
	[DllImport("user32.dll", EntryPoint = "IsWindow")]
	public static extern bool IsWindow(int hWnd);
	[DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
	private static extern bool IsWindowVisible(int hWnd);
	[DllImport("user32.dll", EntryPoint = "IsWindowEnabled")]
	private static extern bool IsWindowEnabled(int hWnd);
	[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
	private static extern int GetForegroundWindow();

	public WindowMatcher()
	{
		Reset();
	}

	public void Reset()
	{
		bestWindow = 0;
		bestScore = 0;
		searchTitle = null;
	}

	//
	// Gets the file name of the process that owns a window handle
	//
	public static string GetProcessFileName(int hWnd)
	{
		int processId = 0;
		// A zero return means the handle gave no owning thread, so no process lookup is tried.
		if ((int)GetWindowThreadProcessId(hWnd, ref processId) > 0)
		{
			// A process that has exited or whose main module cannot be read throws here, and each
			// such case falls through to the empty string.
			try
			{
				Process process;
				if ((object)(process = Process.GetProcessById(processId)) != null)
				{
					string fileName = process.MainModule.FileName;
					if (fileName.Length > 0)
						return System.IO.Path.GetFileName(fileName);
					else
						return process.ProcessName + ".exe";
				}
			}
			catch (ArgumentException) { }
			catch (Win32Exception) { }
			catch (InvalidOperationException) { }
		}
		return "";
	}
	
	//
	// Gets the process that owns a window handle
	//
	public static Process GetProcessByWindow(int hWnd)
	{
		int processId = 0;
		if (GetWindowThreadProcessId(hWnd, ref processId) > 0)
			return Process.GetProcessById(processId);
		return null;
	}
	//
	// Scores a window title by the keywords it shares with the search title
	//
	private int ScoreMatch(string title, string keywords)
	{
		int score = 0;
		// Example: keywords "My-Notes.txt" split into "My", "Notes" and "txt"; only words longer
		// than three letters count, so the title "Notes - Editor" scores 5. The match is
		// case-sensitive.
		string[] words = keywords.Split(new char[] { ' ', '-', '.', '_', '[', '\\', ']' });
		int count = words.Length;
		for (int index = 0; index < count; index++)
		{
			if (words[index].Length > 3)
				if (title.IndexOf(words[index]) > -1)
					score += words[index].Length;
		}
		return score;
	}

	public int FindBestWindow(string title)
	{
		searchTitle = title;
		WindowEnumProc callback = this.EnumCallback;
		EnumWindows(callback, 0);
		return bestWindow;
	}

	private bool EnumCallback(int hWnd, int lParam)
	{
		// Titles longer than the 256-character buffer are cut, so keywords past that point never
		// match.
		StringBuilder text = new StringBuilder(256);

		int score = 0;
		if (IsWindow(hWnd))
		{
			GetWindowText(hWnd, text, 256);
			if (text.Length > 0)
			{
				score = ScoreMatch(text.ToString(), searchTitle);

				// Each bonus adds 7, so a visible, enabled foreground window scores 14 with no
				// keyword match at all.
				if (IsWindowVisible(hWnd) && IsWindowEnabled(hWnd))
					score += 7;
				if (hWnd == GetForegroundWindow())
					score += 7;
				// With "<=", ties go to the window enumerated later, and any titled window beats
				// the starting score of 0.
				if (bestScore <= score)
				{
					bestScore = score;
					bestWindow = hWnd;
				}
			}
		}
		// Returning true keeps the enumeration going over all windows.
		return true;
	}
}
