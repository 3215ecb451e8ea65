// Stand-in for the OpenFeint achievements dashboard: it prints what it was asked to show.
using System;
using System.Collections.Generic;
using System.Linq;

public static class OpenFeintDashboard
{
    public static string LastShown { get; private set; }
    public static void ShowAchievements(IEnumerable<(string name, bool earned)> achievements)
    {
        LastShown = "OpenFeint achievements:\n" + string.Join("\n", achievements.Select(a => $"  [{(a.earned ? "x" : " ")}] {a.name}"));
        Console.WriteLine(LastShown);
    }
}
