/*
 * Runs one match scene: it holds the score, the combo chain, the game state and the end-of-match
 * screens. Start registers the singleton and marks the match Running. Update then refreshes the UI
 * every frame, lets the wave spawner run only while Running, and watches the summed building
 * health to call in the last Santa. Kills arrive through OnEnemyKilled, defeat through OnGameOver
 * and victory through WinMatch. Defeat and victory save the best score and open GameOverPanel with
 * time frozen, and pause, restart and menu loads set Time.timeScale back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public enum GameState
    {
        Prematch,
        Running,
        Gameover
    }

    /// <summary>
    /// Assigned in Start; PlayerController.Dead reaches the manager through this field.
    /// </summary>
    public static LevelManager Instance;

    /// <summary>
    /// Start switches this to Running, and Update enables Waver only while it stays Running.
    /// </summary>
    public GameState State = GameState.Prematch;

    public float Score { get; private set; }

    public GameObject GameOverPanel;
    public TextMeshProUGUI TotalScoreText;
    public TextMeshProUGUI ScorePrinterText;

    public TextMeshProUGUI WaveInfoPrinter;
    public WaveSpawner Waver;

    public Text KillsTextMenu, ScoreTextMenu, BestScoreTextMenu;

    /// <summary>
    /// Seconds since the last kill. Each kill resets it to 0, Update advances it up to ComboTimer,
    /// and a kill before it reaches ComboTimer extends the chain.
    /// </summary>
    private float comboTimer = 0;
    public float ComboTimer = 1.5f;
    private float lastPoints = 0;
    private int killCounter = 0;
    private bool printerShowing = false;

    private int totalKill;
    public Button ClosePauseButton;
    /// <summary>
    /// Gathered once in Start, so buildings created later are not counted in the health sum.
    /// </summary>
    private Building[] buildings;
    public GameObject LastSanta;

    public Toggle AudioSwitch;
    public Image AudioImage;
    public Sprite AudioOn;
    public Sprite AudioOff;

    public GameObject RestartButton;
    public GameObject ContinueButton;

    /// <summary>
    /// Guards ActivateLastSanta so the speeches and LastSanta fire only once.
    /// </summary>
    bool SantaOn = false;
    /// <summary>
    /// Starting comboTimer full makes the first kill open a new chain instead of extending one.
    /// </summary>
    private void Start()
    {
        Instance = this;
        State = GameState.Running;

        Application.targetFrameRate = 30;
        Application.runInBackground = true;
        Screen.SetResolution(1280,720,true);
        comboTimer = ComboTimer;

        buildings = FindObjectsOfType<Building>();
        // A missing "Audio" key reads as 0, so the switch starts off; the main menu writes 1 when
        // the key is absent.
        AudioSwitch.isOn = PlayerPrefs.GetInt("Audio") == 1;
        AudioImage.sprite = AudioSwitch.isOn ? AudioOn : AudioOff;

        // The saved 0 or 1 is used directly as the volume, so audio is either muted or at full
        // volume.
        AudioListener.volume = PlayerPrefs.GetInt("Audio");

        LoadingPanel.Instance.HidePanel();

    }
    /// <summary>
    /// Reading the saved value back keeps the toggle, the sprite and the volume in step with what
    /// PlayerPrefs holds.
    /// </summary>
    public void OnAudioSwitch()
    {
        PlayerPrefs.SetInt("Audio", AudioSwitch.isOn ? 1 : 0);
        AudioSwitch.isOn = PlayerPrefs.GetInt("Audio") == 1;
        AudioImage.sprite = AudioSwitch.isOn ? AudioOn : AudioOff;

        AudioListener.volume = PlayerPrefs.GetInt("Audio");
    }



    /// <summary>
    /// Chains kills that come within ComboTimer seconds of each other, and Score gains the running
    /// chain total. Example with ComboTimer 1.5: a 10-point kill after a pause gives killCounter 0
    /// and lastPoints 10, so Score rises by 10. A 20-point kill 0.5 s later gives killCounter 1 and
    /// lastPoints 30, the printer shows "30(1)", and Score rises by 30, to 40 in all.
    /// </summary>
    public void OnEnemyKilled(Enemy enemy)
    {
        totalKill++;

        if(comboTimer < ComboTimer)
        {
            killCounter++;
            lastPoints += enemy.ScoreValue;
        }
        else
        {
            killCounter = 0;
            lastPoints = enemy.ScoreValue;
        }

        // Percentual(70) returns true for 70 of the 100 possible rolls.
        if (Utility.Percentual(70))
        {
            QuotesManager.Instance.PlayQuote();
        }

        // The printer colour climbs with the chain: white up to 3 chained kills, yellow from 4 to
        // 10, red above 10.
        Color tempColor = (killCounter > 10) ? Color.red : (killCounter > 3) ? Color.yellow : Color.white;

        Printer(string.Format("{0}{1}", lastPoints.ToString("######"),(killCounter != 0) ? string.Format("({0})",killCounter): string.Empty),  tempColor);
        // The reset comes after the branch above, so the next kill only has to come within
        // ComboTimer seconds of this one to continue the chain.
        comboTimer = 0;

        Score += lastPoints;
    }

    /// <summary>
    /// The menu texts are rewritten every frame, so they always show the current score, kills and
    /// saved best.
    /// </summary>
    private void Update()
    {
        BestScoreTextMenu.text = string.Format("BestScore: {0}", PlayerPrefs.GetFloat("BestScore").ToString("####"));
        ScoreTextMenu.text = string.Format("Score: {0}",Score.ToString("####"));
        KillsTextMenu.text = string.Format("Kills: {0}",totalKill.ToString());

        Waver.enabled = State == GameState.Running;


        // Once the buildings' total health reaches 0 or less, the last Santa is called in on every
        // frame, and SantaOn makes the repeat calls return at once. With no Building in the scene
        // the total is 0, so this happens on the first frame.
        float TotalHealth = 0;
        for (int i = 0; i < buildings.Length; i++)
        {
            TotalHealth += buildings[i].Health;
        }

        if(TotalHealth<= 0)
        {
            ActivateLastSanta();
        }

        // When the timer reaches ComboTimer, the printer fades once; HidePrinter clears
        // printerShowing, so later frames skip it until the next kill.
        if (comboTimer < ComboTimer)
        {
            comboTimer += Time.deltaTime;
        }
        else if(printerShowing)
        {
            HidePrinter();
        }

        TotalScoreText.text = Score.ToString();
        WaveInfoPrinter.text = string.Format("Wave {0} - {1}/{2}", Waver.NextWave, Waver.RemainingEnemies, Waver.CurrentWave.count);
    }

    /// <summary>
    /// Called from PlayerController.Dead when health reaches zero. Setting IsDestroyed stops the
    /// player's Update and LateUpdate logic; the controller and collider are switched off, the
    /// death animation is started and aiming IK is stopped. The panel then opens after 3 seconds of
    /// game time.
    /// </summary>
    public void OnGameOver(PlayerController player)
    {
        State = GameState.Gameover;
        player.IsDestroyed = true;
        player.GetComponent<PlayerController>().enabled = false;
        player.GetComponent<Collider>().enabled = false;
        player.GetComponentInChildren<Animator>().SetBool("Dead", true);
        player.GetComponentInChildren<IKManager>().ikActive = false;
        player.GetComponentInChildren<WeaponManager>().gameObject.SetActive(false);

        // The best score is only ever raised, never lowered.
        if (Score > PlayerPrefs.GetFloat("BestScore"))
            PlayerPrefs.SetFloat("BestScore", Score);

        ClosePauseButton.gameObject.SetActive(false);

        StartCoroutine(GameOverPanelShow(3f));
    }

    /// <summary>
    /// An enemy speech runs for 4 seconds. Its callback then starts an 8-second Santa speech and
    /// activates LastSanta at the same moment.
    /// </summary>
    public void ActivateLastSanta()
    {
        if(SantaOn)
        {
            return;
        }

        SantaOn = true;
        EnemySpeech.Instance.PlayQuote("Ops... HO-HO-HO... Seems like we lost... ehm you lost the village...", 4, () =>
        {
            SantaSpeechCanvas.Instance.PlayQuote("I'm the ONLY THING that remains to remember and save Christmas... You have to defend me with your own life...PLEASE!!!!! Watch out they are coming!",8);
            LastSanta.SetActive(true);
        });
    }

    /// <summary>
    /// Victory disables the player like defeat but plays no death animation, and it swaps Restart
    /// for Continue. Example: at SelectedDifficulty 2 and TopDifficulty 2, both become 3. Three
    /// 5-second quotes are chained through their callbacks, and the panel opens 1 second after the
    /// last, so about 16 seconds of game time pass.
    /// </summary>
    public void WinMatch(PlayerController player)
    { 
        player.GetComponent<PlayerController>().enabled = false;
        player.GetComponent<Collider>().enabled = false;
        player.GetComponentInChildren<WeaponManager>().gameObject.SetActive(false);


        if (Score > PlayerPrefs.GetFloat("BestScore"))
            PlayerPrefs.SetFloat("BestScore", Score);
        
        ClosePauseButton.gameObject.SetActive(false);

        RestartButton.SetActive(false);
        ContinueButton.SetActive(true);
        // Winning unlocks the next level and never lowers TopDifficulty; the next level is selected.
        GameManager.TopDifficulty = Mathf.Max(GameManager.TopDifficulty, GameManager.SelectedDifficulty + 1);
        GameManager.SelectedDifficulty = GameManager.SelectedDifficulty + 1;
        SantaSpeechCanvas.Instance.PlayQuote("WE DID A GREAT JOB DUDE!! YOU ARE HIRED FULL TIME!! HO-HO-HO SANTA IS COMING... TO TOWN...",5, () => {

            SantaSpeechCanvas.Instance.PlayQuote("HA-HA-HA DO YOU REALLY THINK IT IS SOOO EASY. YOU GUYS ARE REALLY DELUSIONAL",5, () => {

                SantaSpeechCanvas.Instance.PlayQuote("TIME TO MANAGE TIME AND RESET XMASGEDDON AND THIS TIME YOU WILL STAND NO CHANCE...",5, () => {

                    StartCoroutine(GameOverPanelShow(1f));
                });
            });
        });
    }

    /// <summary>
    /// Reuses the end panel as the pause screen, with no delay; opening it sets timeScale to 0.
    /// </summary>
    public void ShowPauseCanvas()
    {
        StartCoroutine(GameOverPanelShow(0));
    }

    /// <summary>
    /// The time scale is restored before the shrink. The tween runs on unscaled time, and the panel
    /// is deactivated only once it has shrunk to zero.
    /// </summary>
    public void HidePauseCanvas()
    {
        Time.timeScale = 1;
        LeanTween.scale(GameOverPanel, Vector3.zero, 0.2f).setEase(LeanTweenType.linear)
            .setOnComplete(() =>
            {
                GameOverPanel.SetActive(false);
            }).setUseEstimatedTime(true);

    }

    /// <summary>
    /// Time.timeScale is global and a scene load does not reset it, so it goes back to 1 before
    /// loading after a pause or the end panel.
    /// </summary>
    public void LoadMainMenu()
    {
        Time.timeScale = 1;
        var watingLoad =SceneManager.LoadSceneAsync("MainMenu");
        LoadingPanel.Instance.ShowPanel(watingLoad);
    }

    /// <summary>
    /// Reloads the current scene by its build index, with the time scale reset as in LoadMainMenu.
    /// </summary>
    public void Restart()
    {
        Time.timeScale = 1;
        var watingLoad = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
        LoadingPanel.Instance.ShowPanel(watingLoad);
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the delay must finish before time is frozen. The scale
    /// tween then uses unscaled time, so it still animates at timeScale 0.
    /// </summary>
    IEnumerator GameOverPanelShow(float time)
    {
        yield return new WaitForSeconds(time);
        GameOverPanel.SetActive(true);
    
        Time.timeScale = 0f;
        LeanTween.scale(GameOverPanel, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic).setUseEstimatedTime(true);
    }

    /// <summary>
    /// Forces full alpha, since HidePrinter may have faded it out. The text pops to 1.3 times its
    /// size over 0.1 s and then settles back to 1 over 0.3 s.
    /// </summary>
    void Printer(string value, Color color)
    {
        ScorePrinterText.text = value;
        printerShowing = true;

        color.a = 1;
        ScorePrinterText.color = color;

        LeanTween.scale(ScorePrinterText.gameObject, new Vector3(1.3f, 1.3f, 1.3f), 0.1f).setEase(LeanTweenType.linear)
            .setOnComplete(() =>
            {
                LeanTween.scale(ScorePrinterText.gameObject, Vector3.one, 0.3f);
          
            });
    }

    /// <summary>
    /// Fades the alpha from its current value to 0 over 0.4 s and leaves the text in place; the
    /// next Printer call restores the alpha to 1.
    /// </summary>
    void HidePrinter()
    {
        printerShowing = false;
        LeanTween.value(ScorePrinterText.color.a, 0, 0.4f).setOnUpdate((float f) =>
        {
            var tempColor = ScorePrinterText.color;
            tempColor.a = f;
            ScorePrinterText.color = tempColor;
        });
    }
}
