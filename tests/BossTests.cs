/*
 * Each test starts a match with no waves and brings in the boss through Begin. It then advances
 * the game with Host.Run scripts of waits and clicks. It checks the speech text, Player.Health,
 * where the boss has moved, and the difficulties that GameManager keeps after a win.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 11 and 15: the boss and the win.</summary>
public class BossTests : Play
{
    /// <summary>The boss as WaveSpawner brings it after the last wave, at x on the enemies' side.</summary>
    Boss Begin(float x)
    {
        // The boss is moved before SetActive(true), so its scripts start with it already at x.
        StartMatchWithoutWaves();
        var boss = Find<WaveSpawner>().Boss;
        boss.transform.position = new Vector3(x, 0, 0);
        boss.SetActive(true);
        return boss.GetComponent<Boss>();
    }

    [Fact]
    public void BossTauntsChasesAndHitsInMelee()
    {
        var boss = Begin(14);
        // From x = 14 the taunt shows within 0.1 s. After 0.5 s in all, the boss must be past
        // 13.5, at least half a unit closer.
        Host.Run("wait 0.1");
        Assert.StartsWith("Enough!!!", EnemySpeech.Instance.Text.text);
        Host.Run("wait 0.4");
        Assert.True(boss.transform.position.x < 13.5f);
        // Moved to x = 2.5 the boss is in melee reach, and one second is enough to bring
        // Player.Health to exactly 80. Four seconds later the player's reply has been shown.
        boss.transform.position = new Vector3(2.5f, 0, 0);
        Host.Run("wait 1");
        Assert.Equal(80, Player.Health);
        Host.Run("wait 4");
        Assert.StartsWith("We have to resist", SantaSpeechCanvas.Instance.Text.text);
    }

    [Theory]
    [InlineData(1, "ThrowGifts")]
    [InlineData(3, "Charge")]
    public void BossAttacksFromRangeWithGiftsOrACharge(int seed, string attack)
    {
        // Seeding Random fixes which ranged attack the boss picks from x = 8: seed 1 gives
        // ThrowGifts and seed 3 gives Charge, as the InlineData pairs them.
        Random.InitState(seed);
        var boss = Begin(8);
        Host.Run("wait 0.8");
        // Gifts mean three ExplosivePacks exist at 0.8 s, and a charge means none. By 3.5 s later
        // a charge has ended within 0.1 of the origin, every pack is gone, and the player has lost
        // health either way.
        Assert.Equal(attack == "ThrowGifts" ? 3 : 0, FindAll<ExplosivePack>().Length);
        Host.Run("wait 3.5");
        Assert.Equal(attack == "Charge", Vector3.Distance(boss.transform.position, Vector3.zero) < 0.1f);
        Assert.Empty(FindAll<ExplosivePack>());
        Assert.True(Player.Health < 100);
    }

    [Fact]
    public void BossDeathWinsTheMatchAndUnlocksTheNextDifficulty()
    {
        var boss = Begin(20);
        // Assert.False(boss) uses Unity's Object truth test, which is false once the object is
        // destroyed, so by 4.1 s the boss must be gone.
        Kill(boss);
        Host.Run("wait 4.1");
        Assert.False(boss);
        Assert.StartsWith("WE DID A GREAT JOB", SantaSpeechCanvas.Instance.Text.text);
        // Winning at difficulty 0 raises both the highest unlocked difficulty and the selected one
        // to 1.
        Assert.Equal(1, GameManager.TopDifficulty);
        Assert.Equal(1, GameManager.SelectedDifficulty);
        Host.Run("wait 16");
        // After the closing speech the game-over panel offers Continue and hides Restart.
        Assert.True(Level.GameOverPanel.activeSelf);
        Assert.True(Level.ContinueButton.activeSelf);
        Assert.False(Level.RestartButton.activeSelf);

        Host.Run("click Continue\nwait 0.2");
        // After Continue the match runs at the new difficulty: a freshly spawned Golem scores 200,
        // and a clone of the first wave's first enemy has MaxHealth 200.
        Assert.Equal(200, Spawn(0, 10, 0, 100).GetComponent<Golem>().ScoreValue);
        Assert.Equal(200, Object.Instantiate(Find<WaveSpawner>().waves[0].enemy[0]).GetComponent<Enemy>().MaxHealth);
        Host.Run("click Pause\nwait 0.2\nclick MainMenu\nwait 0.2");
        var dropdown = Named<UnityEngine.UI.Dropdown>("Difficulty");
        // Back in the main menu the dropdown sits on index 1, whose label reads Difficulty 2.
        Assert.Equal("Difficulty 2", dropdown.options[dropdown.value].text);
    }

    [Fact]
    public void WinningALowerLevelKeepsTheHigherOnesUnlocked()
    {
        GameManager.TopDifficulty = 2;
        Begin(20);
        // Winning at 0 with 2 already unlocked leaves TopDifficulty at 2 and only moves the
        // selection up to 1.
        GameManager.SelectedDifficulty = 0;
        Level.WinMatch(Player);
        Assert.Equal(2, GameManager.TopDifficulty);
        Assert.Equal(1, GameManager.SelectedDifficulty);
    }
}
