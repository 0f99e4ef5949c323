/*
 * Tests the village: building damage shown on the health bar, the map icon and the damage effects,
 * destroyed buildings no longer being targets, Last Santa coming when every building is down and
 * his death ending the game, and the timing of the speech bubbles. Matches start without waves, so
 * only the enemies a test spawns are acting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 13 and 16: buildings, Last Santa and the speech bubbles.</summary>
public class VillageTests : Play
{
    [Fact]
    public void BuildingDamageShowsInBarIconAndEffects()
    {
        StartMatchWithoutWaves();
        var building = Named<Building>("Building1");
        // 150 damage on a locator halves both the bar and the icon fill, and turns on the second
        // and third damage effects.
        building.Locators[0].ApplyDamage(150, Vector3.zero);
        Host.Run("wait 0.1");
        Assert.Equal(0.5f, building.HealthBar.fillAmount);
        Assert.Equal(0.5f, building.MyIcon.fillAmount);
        Assert.Equal(new[] { false, true, true }, building.DamageLevelEffects.Select(e => e.activeSelf));
        // The icon flashes red, turns green by 0.6 s, and stays green.
        Assert.Equal(Color.red, building.MyIcon.color);
        Host.Run("wait 0.5");
        Assert.Equal(Color.green, building.MyIcon.color);
        Host.Run("wait 2");
        Assert.Equal(Color.green, building.MyIcon.color);
    }

    [Fact]
    public void ABuildingAtZeroIsDestroyedAndNoLongerATarget()
    {
        StartMatchWithoutWaves();
        var building = Named<Building>("Building1");
        // One golem attacks the building, one still chases it.
        var golems = new[] { 5, 12 }.Select(x => Spawn(0, building.transform.position.x + x, building.transform.position.z)).ToList();
        // Both golems are aimed at the building's first locator.
        golems.ForEach(g => g.Target = building.Locators[0].transform);
        Host.Run("wait 0.2");
        // 300 damage destroys the building at once.
        building.Locators[0].ApplyDamage(300, Vector3.zero);
        Assert.True(building.IsDestroyed);
        Host.Run("wait 0.1");
        // Within 0.1 s, each golem has moved on to a target that is not destroyed.
        Assert.All(golems, g => Assert.False(g.Target.GetComponent<Targetable>().IsDestroyed));
        Assert.All(building.Locators, l => Assert.True(l.IsDestroyed));
        // Forty snowmen spawned far away must pick locators of other buildings and never one of
        // the destroyed building's locators.
        for (int i = 0; i < 40; i++) Spawn(1, 30, i);
        Host.Run("wait 0.1");
        var targets = FindAll<Snowman>().Select(s => s.Target).ToList();
        Assert.Contains(targets, t => t.GetComponent<BuildingLocator>() != null);
        Assert.DoesNotContain(targets, t => building.Locators.Contains(t.GetComponent<Targetable>()));
    }

    [Fact]
    public void WhenAllBuildingsAreDownLastSantaComesOnceAndItsDeathEndsTheGame()
    {
        StartMatchWithoutWaves();
        foreach (var b in FindAll<Building>()) b.ApplyDamage(1000);
        Host.Run("wait 0.1");
        // The enemy speech opens with "Ops...", and within 4.5 s Last Santa is active with his own
        // line.
        Assert.StartsWith("Ops...", EnemySpeech.Instance.Text.text);
        Host.Run("wait 4.5");
        var santa = Level.LastSanta;
        Assert.True(santa.activeSelf);
        Assert.StartsWith("I'm the ONLY THING", SantaSpeechCanvas.Instance.Text.text);
        Host.Run("wait 4");
        // Within 4 more seconds he reaches SantaPosition, to within 0.3 units.
        Assert.True(Vector3.Distance(santa.transform.position, santa.GetComponent<LastSanta>().SantaPosition.position) < 0.3f);

        // Deactivating him for 5 s shows that nothing brings him back, so he comes only once.
        santa.SetActive(false);
        Host.Run("wait 5");
        Assert.False(santa.activeSelf);
        santa.SetActive(true);

        // 200 damage ends the game at once, and the panel follows after 3.1 s.
        santa.GetComponent<LastSanta>().ApplyDamage(200, Vector3.zero);
        Assert.Equal(LevelManager.GameState.Gameover, Level.State);
        Host.Run("wait 3.1");
        Assert.True(Level.GameOverPanel.activeSelf);
    }

    [Fact]
    public void SpeechBubblesOpenAndCloseAndThePlayerQuoteFollows()
    {
        StartMatchWithoutWaves();
        // Given an empty text, the bubble shows one of its own Quotes, opens within 0.5 s, and
        // closes after 1 s more, when Santa's bubble opens.
        EnemySpeech.Instance.PlayQuote("", 1, true);
        Host.Run("wait 0.5");
        Assert.Equal(1f, EnemySpeech.Instance.transform.localScale.x, 2);
        Assert.Contains(EnemySpeech.Instance.Text.text, EnemySpeech.Instance.Quotes);
        Host.Run("wait 1");
        Assert.Equal(0f, EnemySpeech.Instance.transform.localScale.x);
        Assert.Equal(1f, SantaSpeechCanvas.Instance.transform.localScale.x, 2);
        Host.Run("wait 3.5");
        Assert.Equal(0f, SantaSpeechCanvas.Instance.transform.localScale.x);

        var quote = QuotesManager.Instance;
        quote.PlayQuote();
        // The player's quote stays open while he walks, following him past x -2, and closes 3.5 s
        // later.
        Host.Run("move 0 1\nwait 1");
        Assert.Equal(Vector3.one, quote.transform.localScale);
        Assert.True(quote.transform.position.x < -2);
        Host.Run("wait 3.5");
        Assert.Equal(Vector3.zero, quote.transform.localScale);
    }
}
