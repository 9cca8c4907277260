// Stand-in for the achievements service: it keeps the reported progress in memory and prints it.
using System;
using System.Collections.Generic;
using System.Globalization;

public static class GameCenterManager
{
	static readonly SortedDictionary<int, float> s_progress = new SortedDictionary<int, float>();

	public static void ReportAchievementsProgress(int id, float progress, bool showBanner)
	{
		s_progress[id] = progress;
		Print(id, progress);
	}

	public static float GetAchievementProgress(int id) { return s_progress.TryGetValue(id, out float p) ? p : 0f; }

	public static void ShowAchievementUI()
	{
		foreach (KeyValuePair<int, float> entry in s_progress) Print(entry.Key, entry.Value);
	}

	static void Print(int id, float progress) { Console.WriteLine("achievement " + id + " " + progress.ToString(CultureInfo.InvariantCulture)); }
}
