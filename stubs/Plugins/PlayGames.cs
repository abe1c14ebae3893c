// Stand-in for the phone's sign-in and achievements service (not rebuilt): the player signs in
// on this machine alone, and the achievements reported are kept in memory.
using System.Collections.Generic;

public static class PlayGames
{
	public static bool signed_in;
	public static readonly Dictionary<string, float> achievements = new Dictionary<string, float>();
	public static int shown;

	public static void SignIn() => signed_in = true;
	public static void SignOut() => signed_in = false;

	public static void ReportProgress(string identifier, float percent)
	{
		if (!signed_in) return;
		achievements.TryGetValue(identifier ?? "", out var old);
		if (percent > old) achievements[identifier ?? ""] = percent;
	}

	public static void ShowAchievements() { if (signed_in) shown++; }
}
