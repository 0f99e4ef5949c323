/*
 * Runs the main menu. It sets frame rate, resolution and the saved audio setting, fills the
 * difficulty dropdown with every unlocked level, stores the chosen level in
 * GameManager.SelectedDifficulty, and loads "MainScene" behind the loading panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour {
    public Dropdown DifficultySelector;
    public Toggle AudioSwitch;
    public Image AudioImage;
    public Sprite AudioOn;
    public Sprite AudioOff;

	void Start () {
        Application.runInBackground = true;
        Application.targetFrameRate = 30;
        Screen.SetResolution(1280, 720, true);

        // On first launch audio defaults to on. This is what makes the level scene read 1 rather
        // than the missing-key 0.
        if (!PlayerPrefs.HasKey("Audio"))
        {
            PlayerPrefs.SetInt("Audio",1);
        }
        AudioSwitch.isOn = PlayerPrefs.GetInt("Audio") == 1;
        AudioImage.sprite = AudioSwitch.isOn ? AudioOn : AudioOff;

        AudioListener.volume = PlayerPrefs.GetInt("Audio");

        LoadingPanel.Instance.HidePanel();

        List<Dropdown.OptionData> optionsList = new List<Dropdown.OptionData>();
        // Adds TopDifficulty + 1 entries. Example: TopDifficulty 2 gives "Difficulty 1" to
        // "Difficulty 3" at indices 0 to 2.
        for (int i = 0; i < GameManager.TopDifficulty+1; i++)
        {
            optionsList.Add(new Dropdown.OptionData("Difficulty " + (i + 1)));          
        }
        DifficultySelector.AddOptions(optionsList);
        // Preselects the highest unlocked level, since the option index equals the difficulty
        // value.
        DifficultySelector.value = GameManager.TopDifficulty;
    }

    public void OnAudioSwitch()
    {
        PlayerPrefs.SetInt("Audio", AudioSwitch.isOn ? 1 : 0);
        AudioSwitch.isOn = PlayerPrefs.GetInt("Audio") == 1;
        AudioImage.sprite = AudioSwitch.isOn ? AudioOn : AudioOff;

        AudioListener.volume = PlayerPrefs.GetInt("Audio");
    }

    /// <summary>
    /// Stores the zero-based dropdown index, which the level scene then reads as
    /// SelectedDifficulty.
    /// </summary>
    public void SetDifficulty()
    {
        GameManager.SelectedDifficulty = DifficultySelector.value;
    }
	public void Play()
    {
        var watingLoad = SceneManager.LoadSceneAsync("MainScene");
        LoadingPanel.Instance.ShowPanel(watingLoad);
    }
}
