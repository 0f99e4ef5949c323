using UnityEngine;

/// <summary>
/// The difficulty chosen in the main menu and the highest one unlocked. 0 is "Difficulty 1".
/// TopDifficulty is kept in PlayerPrefs, so what was unlocked stays unlocked.
/// </summary>
public static class GameManager
{
    public static int SelectedDifficulty;

    public static int TopDifficulty
    {
        get { return PlayerPrefs.GetInt("TopDifficulty"); }
        set { PlayerPrefs.SetInt("TopDifficulty", value); }
    }

    /// <summary>
    /// Stats scale by this: 1 at Difficulty 1, 2 at Difficulty 2.
    /// </summary>
    public static int DifficultyMultiplier
    {
        get { return SelectedDifficulty + 1; }
    }
}
