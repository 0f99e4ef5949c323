/*
 * Runs enemy waves in three states. COUNTING shows a countdown of timeBetweenWaves. SPAWNING runs
 * a coroutine that creates the wave's enemies at random spawn points. WAITING polls until no
 * living Enemy remains, then WaveCompleted advances nextWave and the countdown restarts. After the
 * last wave it either loops to the first, or with Loop off it activates Boss, gives all weapons
 * infinite ammo and stops spawning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class WaveSpawner : MonoBehaviour
{
    #region Properties
    public bool Loop = true;
    public bool WaitForAllDead = true;

    public AudioSource BellsSource;
    public TextMeshProUGUI NextWaveText;
    public GameObject PowerUpCanvas;
    public GameObject Boss;

    [Serializable]
    public class Wave
    {
        public string name;
        public Transform[] enemy;
        public int count;
        public float rate;
    }

    public Wave[] waves;
    private int nextWave;

    /// <summary>
    /// One-based for display, while nextWave itself indexes waves.
    /// </summary>
    public int NextWave { get { return nextWave + 1; } }

    public Transform[] spawnPoints;
    public float timeBetweenWaves = 5f;
    private float waveCountdown;

    public float WaveCountdown { get { return waveCountdown; } }

    private float searchCountdown = 1f;

    private SpawnState state = SpawnState.COUNTING;
    public SpawnState State { get { return state; } }

    public int RemainingEnemies;

    private bool isElite;

    public Wave CurrentWave
    {
        get
        {
            return waves[NextWave - 1];
        }
    }
    #endregion

    #region UnityMethods

    void Start()
    {
        if (spawnPoints.Length == 0)
        {
            Debug.LogError("No spawn points referenced.");
        }

        waveCountdown = timeBetweenWaves;
    }

    void Update()
    {
        if (state == SpawnState.WAITING)
        {
            // A wave completed here falls through to the countdown code in the same frame.
            if (!EnemyIsAlive())
            {
                WaveCompleted();
            }
            else
            {
                return;
            }
        }

        if (waveCountdown <= 0)
        {
            NextWaveText.text = string.Empty;
            // StartCoroutine runs SpawnWave up to its first yield at once, so state is SPAWNING
            // before the next frame and the wave is not started twice.
            if (state != SpawnState.SPAWNING)
            {
                StartCoroutine(SpawnWave(waves[nextWave]));
            }
        }
        else
        {
            // Only the seconds part is shown, so 4.7 seconds displays as 04.
            TimeSpan t = TimeSpan.FromSeconds(waveCountdown);
            NextWaveText.text = string.Format("NEXT WAVE: {0}", t.Seconds.ToString("00"));
            waveCountdown -= Time.deltaTime;
        }
    }
    #endregion

    #region Custom methods

    private void WaveCompleted()
    {
        Debug.Log("Wave Completed!");

        LeanTween.scaleX(PowerUpCanvas, 1.0f, 0.4f).setEase(LeanTweenType.easeOutElastic);

        state = SpawnState.COUNTING;
        waveCountdown = timeBetweenWaves;

        // True only when nextWave is the last index. With three waves, finishing index 1 moves to
        // 2, and finishing index 2 loops or summons the boss.
        if (nextWave + 1 > waves.Length - 1)
        {
            if(Loop)
            {
                nextWave = 0;

                Debug.Log("ALL WAVES COMPLETE! Looping...");
            }
            else
            {
                Boss.SetActive(true);

                FindObjectOfType<WeaponManager>().UnlimitedAmmo();

                // No wave follows the boss: with the countdown spent and the state left at
                // SPAWNING, Update starts no spawn again.
                state = SpawnState.SPAWNING;
                waveCountdown = 0;
                return;
            }
            
        }
        else
        {
            nextWave++;
        }
    }

    bool EnemyIsAlive()
    {
        // Without waiting, the wave completes on the first frame after spawning ends.
        if(!WaitForAllDead)
        {
            return false;
        }

        // Enemies are searched once per second and count as alive between searches, so a cleared
        // wave is noticed up to a second late.
        searchCountdown -= Time.deltaTime;

        if (searchCountdown <= 0f)
        {
            searchCountdown = 1f;

            var allEnemy = FindObjectsOfType<Enemy>();

            RemainingEnemies = allEnemy.ToList().Where(x => x.IsDead == false).Count();

            for (int i = 0; i < allEnemy.Length; i++)
            {
                if (!allEnemy[i].IsDead)
                {
                    return true;
                }
            }

            return false;
        }
        return true;
    }

    IEnumerator SpawnWave(Wave _wave)
    {
        Debug.Log("Spawning Wave: " + _wave.name);
        state = SpawnState.SPAWNING;

        //Cuida da quote
        EnemySpeech.Instance.PlayQuote(string.Empty, 3.0f, true);

        // The integer overload excludes the upper bound, giving 0 or 1, so each wave has an even
        // chance of an elite.
        int iRand = UnityEngine.Random.Range(0, 2);

        BellsSource.Play();

        isElite = iRand == 1;
        if(isElite)
        {
            Debug.Log("RARE IN THE WAVE");
        }

        for (int i = 0; i < _wave.count; i++)
        {
            SpawnEnemy(_wave.enemy[UnityEngine.Random.Range(0, _wave.enemy.Length)]);
            // Enemies are spaced 1/rate seconds apart, so rate 2 gives 0.5 s. The pause also
            // follows the last enemy, before WAITING begins.
            yield return new WaitForSeconds(1f / _wave.rate);
        }

        state = SpawnState.WAITING;

        yield break;
    }

    void SpawnEnemy(Transform _enemy)
    {
        Debug.Log("Spawning Enemy: " + _enemy.name);

        Transform _sp = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
        var obj = Instantiate(_enemy, _sp.position, _sp.rotation);

        // Because the flag is cleared, only the first enemy of an elite wave becomes an Elite.
        if (isElite)
        {
            //Elites
            isElite = false;

            obj.gameObject.AddComponent<Elite>();
            obj.GetComponent<Elite>().Initialize();
        }
    }

    #endregion

    public enum SpawnState
    {
        SPAWNING,
        WAITING,
        COUNTING
    }
}
