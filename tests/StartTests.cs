/*
 * Tests the start-up scenes: the loader going on to the main menu, or asking for a download when
 * the expansion path holds no main OBB, the menu's audio toggle and its saved state, the
 * difficulty dropdown, and the loading panel that carries over into the main scene. Every test
 * drives the scenes through Host.Run scripts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 to 3: the loader, the main menu and the loading panel.</summary>
public class StartTests : Play
{
    [Fact]
    public void LoaderGoesOnToTheMainMenuWhenTheMainObbIsThere()
    {
        Host.Run("wait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoaderAsksForADownloadWithoutAMainObb()
    {
        // A new, uniquely named empty temp directory is set as the expansion path, so no main OBB
        // can be found there.
        var empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "obb-" + Guid.NewGuid())).FullName;
        Environment.SetEnvironmentVariable("OBB_EXPANSION_PATH", empty);
        Host.Run("wait 0.5");
        Assert.Equal("Loader", SceneManager.GetActiveScene().name);
        Assert.Contains(World.Logs, l => l.Contains("download was asked for"));
    }

    [Fact]
    public void MenuSoundIsOnByDefaultAndTheToggleIsRemembered()
    {
        Host.Run("wait 0.1");
        Assert.Equal(1f, AudioListener.volume);
        Host.Run("click Audio\nwait 0.1");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("AudioOff", Find<MainMenuManager>().AudioImage.sprite.name);

        // A new Host stands for a relaunch; the toggle must come back off and the volume at 0.
        Host = new Example.Host(echo: false);
        Host.Run("wait 0.1");
        Assert.False(Named<Toggle>("Audio").isOn);
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void DropdownListsTheUnlockedDifficultiesAndSelects()
    {
        // With the top difficulty at 2, three entries (0 to 2) are listed and the highest is
        // selected.
        GameManager.TopDifficulty = 2;
        Host.Run("wait 0.1");
        var dropdown = Named<Dropdown>("Difficulty");
        Assert.Equal(new[] { "Difficulty 1", "Difficulty 2", "Difficulty 3" }, dropdown.options.Select(o => o.text));
        Assert.Equal(2, GameManager.SelectedDifficulty);
        // Picking index 0 selects the first difficulty.
        Host.Run("pick Difficulty 0");
        Assert.Equal(0, GameManager.SelectedDifficulty);
    }

    [Fact]
    public void PlayShowsTheLoadingPanelThatLivesOnAndIsHiddenByTheNextScene()
    {
        // Clicking Play shows the loading panel at once.
        Host.Run("wait 0.1\nclick Play");
        var panel = LoadingPanel.Instance;
        Assert.True(panel.LoadingPanels.activeSelf);
        Host.Run("wait 0.1");
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        // After the scene change there is only one LoadingPanel, the same instance as before, with
        // its bar full and its panels hidden.
        Assert.Same(panel, Assert.Single(FindAll<LoadingPanel>()));
        Assert.Equal(1f, panel.LoadingBar.localScale.y);
        Assert.False(panel.LoadingPanels.activeSelf);
    }
}
