/*
 * Draws an immediate-mode GUI panel for editing the achievement scores held by
 * Achievements.instance.Score, so it has to be called while Unity is handling GUI events. Each
 * call reads every field, draws a control for it and writes the result straight back. On/off
 * achievements are stored as 1 or 0. Tiered achievements come from an entered count: the count is
 * compared with three thresholds to get a tier from 0 to 3, and the tier is shown as stars. Awake
 * publishes the component through the static instance.
 */
using UnityEngine;
using System;
using System.Linq;

[System.Serializable]
public class AchievementEditor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the component that woke most recently is the one published here.
    /// </summary>
    [System.NonSerialized]
    public static AchievementEditor instance;
    Rect windowRect = new Rect(684, 0, 340, 480);

    public virtual void Awake() { instance = this; }

    public virtual void windowEditor()
    {
        int i;
        // Indexed by tier: 0 is no stars and 3 is three filled stars. Every tier computed below
        // stays within 0..3.
        string[] star = new string[] { "☆☆☆", "★☆☆", "★★☆", "★★★" };
        // Every control below starts from the current value in this score object and assigns its
        // result back on the same GUI pass.
        AchievementScores ach = Achievements.instance.Score;
        GUILayout.BeginHorizontal();
        // A toggle is checked only when the stored value is exactly 1. Any other stored value
        // shows as unchecked and is written back as 0, so after one pass these fields hold only 0
        // or 1.
        ach.Level1 = GUILayout.Toggle(ach.Level1 == 1, "Level1") ? 1 : 0;
        ach.Level2 = GUILayout.Toggle(ach.Level2 == 1, "Level2") ? 1 : 0;
        ach.Level3 = GUILayout.Toggle(ach.Level3 == 1, "Level3") ? 1 : 0;
        ach.Level4 = GUILayout.Toggle(ach.Level4 == 1, "Level4") ? 1 : 0;
        ach.Level5 = GUILayout.Toggle(ach.Level5 == 1, "Level5") ? 1 : 0;
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        ach.Originator = GUILayout.Toggle(ach.Originator == 1, "Originator", GUILayout.Width(80)) ? 1 : 0;
        ach.Winner = GUILayout.Toggle(ach.Winner == 1, "Winner", GUILayout.Width(80)) ? 1 : 0;
        ach.Excellence = GUILayout.Toggle(ach.Excellence == 1, "Excellence", GUILayout.Width(80)) ? 1 : 0;
        ach.Traveler = GUILayout.Toggle(ach.Traveler == 1, "Traveler", GUILayout.Width(80)) ? 1 : 0;
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        ach.Joke = GUILayout.Toggle(ach.Joke == 1, "Joke", GUILayout.Width(80)) ? 1 : 0;
        ach.Manager = GUILayout.Toggle(ach.Manager == 1, "Manager", GUILayout.Width(80)) ? 1 : 0;
        ach.TreeFriends = GUILayout.Toggle(ach.TreeFriends == 1, "TreeFriends", GUILayout.Width(80)) ? 1 : 0;
        ach.AllParts = GUILayout.Toggle(ach.AllParts == 1, "AllParts", GUILayout.Width(80)) ? 1 : 0;
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        ach.Negotiator = GUILayout.Toggle(ach.Negotiator == 1, "Negotiator", GUILayout.Width(80)) ? 1 : 0;
        ach.Help = GUILayout.Toggle(ach.Help == 1, "Help", GUILayout.Width(80)) ? 1 : 0;
        ach.Savior = GUILayout.Toggle(ach.Savior == 1, "Savior", GUILayout.Width(80)) ? 1 : 0;
        ach.BigFamily = GUILayout.Toggle(ach.BigFamily == 1, "BigFamily", GUILayout.Width(80)) ? 1 : 0;
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        ach.Dream = GUILayout.Toggle(ach.Dream == 1, "Dream", GUILayout.Width(80)) ? 1 : 0;
        ach.Fish = GUILayout.Toggle(ach.Fish == 1, "Fish", GUILayout.Width(80)) ? 1 : 0;
        ach.Cats = GUILayout.Toggle(ach.Cats == 1, "Cats", GUILayout.Width(80)) ? 1 : 0;
        ach.Trixter = GUILayout.Toggle(ach.Trixter == 1, "Trixter", GUILayout.Width(80)) ? 1 : 0;
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        ach.Picture = GUILayout.Toggle(ach.Picture == 1, "Picture", GUILayout.Width(80)) ? 1 : 0;
        ach.Dragon = GUILayout.Toggle(ach.Dragon == 1, "Dragon", GUILayout.Width(80)) ? 1 : 0;
        ach.Time = GUILayout.Toggle(ach.Time == 1, "Time", GUILayout.Width(80)) ? 1 : 0;
        ach.Thief = GUILayout.Toggle(ach.Thief == 1, "Thief", GUILayout.Width(80)) ? 1 : 0;
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        ach.Ghost = GUILayout.Toggle(ach.Ghost == 1, "Ghost", GUILayout.Width(80)) ? 1 : 0;
        ach.OldFriends = GUILayout.Toggle(ach.OldFriends == 1, "OldFriends", GUILayout.Width(80)) ? 1 : 0;
        ach.Secret = GUILayout.Toggle(ach.Secret == 1, "Secret", GUILayout.Width(80)) ? 1 : 0;
        ach.Eye = GUILayout.Toggle(ach.Eye == 1, "Eye", GUILayout.Width(80)) ? 1 : 0;
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Woodcutter tree:(200 1000 2000)", GUILayout.Width(200));
        try
        {
            // The text field returns the edited text on every pass. Empty or non-numeric text
            // makes int.Parse throw, and so does a value too large for an int; in all these cases
            // the count is reset to 0 in the catch block.
            ach.resources[0] = i = int.Parse(GUILayout.TextField(ach.resources[0].ToString(), GUILayout.Width(40)));
        }
        catch (System.Exception) { ach.resources[0] = 0; }
        // The tier is the number of thresholds reached. For example, 1500 is not below 200 or 1000
        // but is below 2000, so the tier is 2 and the label shows two filled stars. Negative
        // counts fall into tier 0.
        ach.Woodcutter = ach.resources[0] < 200 ? 0 : ach.resources[0] < 1000 ? 1 : ach.resources[0] < 2000 ? 2 : 3;
        GUILayout.Label(star[ach.Woodcutter]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Collector food:(300 700 1500)", GUILayout.Width(200));
        try
        {
            ach.resources[1] = i = int.Parse(GUILayout.TextField(ach.resources[1].ToString(), GUILayout.Width(40)));
        }
        catch (System.Exception) { ach.resources[1] = 0; }
        // The same threshold scheme with this row's numbers: 700 gives tier 2 and 299 gives tier
        // 0.
        ach.Collector = ach.resources[1] < 300 ? 0 : ach.resources[1] < 700 ? 1 : ach.resources[1] < 1500 ? 2 : 3;
        GUILayout.Label(star[ach.Collector]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Richman crystall:(500 1000 2000)", GUILayout.Width(200));
        try
        {
            ach.resources[2] = i = int.Parse(GUILayout.TextField(ach.resources[2].ToString(), GUILayout.Width(40)));
        }
        catch (System.Exception) { ach.resources[2] = 0; }
        ach.Richman = ach.resources[2] < 500 ? 0 : ach.resources[2] < 1000 ? 1 : ach.resources[2] < 2000 ? 2 : 3;
        GUILayout.Label(star[ach.Richman]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Waterboy water:(400 800 1800)", GUILayout.Width(200));
        try
        {
            ach.resources[3] = i = int.Parse(GUILayout.TextField(ach.resources[3].ToString(), GUILayout.Width(40)));
        }
        catch (System.Exception) { ach.resources[3] = 0; }
        ach.Waterboy = ach.resources[3] < 400 ? 0 : ach.resources[3] < 800 ? 1 : ach.resources[3] < 1800 ? 2 : 3;
        GUILayout.Label(star[ach.Waterboy]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Alchemy stone:(200 1000 2000)", GUILayout.Width(200));
        try
        {
            ach.resources[4] = i = int.Parse(GUILayout.TextField(ach.resources[4].ToString(), GUILayout.Width(40)));
        }
        catch (System.Exception) { ach.resources[4] = 0; }
        ach.Alchemy = ach.resources[4] < 200 ? 0 : ach.resources[4] < 1000 ? 1 : ach.resources[4] < 2000 ? 2 : 3;
        GUILayout.Label(star[ach.Alchemy]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("CoinKeeper coin:(200 1000 2000)", GUILayout.Width(200));
        try
        {
            ach.resources[5] = i = int.Parse(GUILayout.TextField(ach.resources[5].ToString(), GUILayout.Width(40)));
        }
        catch (System.Exception) { ach.resources[5] = 0; }
        ach.CoinKeeper = ach.resources[5] < 200 ? 0 : ach.resources[5] < 1000 ? 1 : ach.resources[5] < 2000 ? 2 : 3;
        GUILayout.Label(star[ach.CoinKeeper]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Wizard (50 150 200)", GUILayout.Width(150));
        // Unlike the resource rows, these counters are separate fields rather than slots of the
        // resources array, but they follow the same parse-or-zero rule.
        try { ach.wizard = i = int.Parse(GUILayout.TextField(ach.wizard.ToString(), GUILayout.Width(40))); }
        catch (System.Exception) { ach.wizard = 0; }
        ach.Wizard = ach.wizard < 50 ? 0 : ach.wizard < 150 ? 1 : ach.wizard < 200 ? 2 : 3;
        GUILayout.Label(star[ach.Wizard]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Repairman (300 500 750)", GUILayout.Width(150));
        try { ach.repairman = i = int.Parse(GUILayout.TextField(ach.repairman.ToString(), GUILayout.Width(40))); }
        catch (System.Exception) { ach.repairman = 0; }
        ach.Repairman = ach.repairman < 300 ? 0 : ach.repairman < 500 ? 1 : ach.repairman < 750 ? 2 : 3;
        GUILayout.Label(star[ach.Repairman]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Modernizer (250 500 700)", GUILayout.Width(150));
        try { ach.modernizer = i = int.Parse(GUILayout.TextField(ach.modernizer.ToString(), GUILayout.Width(40))); }
        catch (System.Exception) { ach.modernizer = 0; }
        ach.Modernizer = ach.modernizer < 250 ? 0 : ach.modernizer < 500 ? 1 : ach.modernizer < 700 ? 2 : 3;
        GUILayout.Label(star[ach.Modernizer]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Hero (25 50 75)", GUILayout.Width(150));
        try { ach.hero = i = int.Parse(GUILayout.TextField(ach.hero.ToString(), GUILayout.Width(40))); }
        catch (System.Exception) { ach.hero = 0; }
        ach.Hero = ach.hero < 25 ? 0 : ach.hero < 50 ? 1 : ach.hero < 75 ? 2 : 3;
        GUILayout.Label(star[ach.Hero]);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Fanat (5 15 20)", GUILayout.Width(150));
        // The field shows and edits only the length of the fanat array, not its contents.
        int[] fan = ach.fanat;
        // The array is emptied before parsing, so when the text can't be parsed the catch block
        // leaves it empty and the count drops to 0.
        ach.fanat = new int[0];
        try
        {
            i = int.Parse(GUILayout.TextField(fan.Length.ToString(), GUILayout.Width(40)));
            // The existing entries are kept only when the typed count equals the current length.
            // Any other count rebuilds the array from scratch.
            if (i != fan.Length)
            {
                ach.fanat = new int[0];
                // Fills the array with 1..i. For example, 3 gives {1, 2, 3}. A zero or negative
                // count skips the loop and leaves the array empty.
                for (int j = 1; j <= i; j++) ach.fanat = ach.fanat.Concat(new int[] { j }).ToArray();
            }
            else
                ach.fanat = fan;
        }
        catch (System.Exception) { }
        // The tier comes from the number of entries, using thresholds 5, 15 and 20. For example,
        // 16 entries gives tier 2.
        ach.Fanat = ach.fanat.Length < 5 ? 0 : ach.fanat.Length < 15 ? 1 : ach.fanat.Length < 20 ? 2 : 3;
        GUILayout.Label(star[ach.Fanat]);
        string entries = string.Empty;
        // Joins the entries with a trailing dot after each one, so {1, 2, 3} is shown as "1.2.3.".
        for (int j = 0; j < ach.fanat.Length; j++) entries += ach.fanat[j].ToString() + ".";
        GUILayout.Label(entries);
        GUILayout.EndHorizontal();
    }
}
