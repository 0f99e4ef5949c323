/*
 * Keeps one loading overlay alive across scene changes; callers show it with an optional async
 * operation, and each frame its bar is stretched vertically to that operation's progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 换场景加载时显示Panel  主要用于异步加载
/// </summary>
public class LoadingPanel : MonoBehaviour
{
 
    public static LoadingPanel Instance;

    public GameObject LoadingPanels;

    public Transform LoadingBar;

    AsyncOperation asyncOp;

    private void Awake()
    {
        // The first instance survives scene loads, and any later copy destroys itself.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else {
            Destroy(this.gameObject);
        }
    }

    private void Update()
    {
        if (asyncOp != null)
        {
            LoadingBar.localScale = new Vector3(1, asyncOp.progress, 1);
        }
        else {
            // Without an operation, the bar collapses to zero scale and does not show.
            LoadingBar.localScale = Vector3.zero;
        }
    }

    public void ShowPanel(AsyncOperation asyncOp = null)
    {
        this.asyncOp = asyncOp;
        LoadingPanels.SetActive(true);
    }

    public void HidePanel() {
        LoadingPanels.SetActive(false);
    }

}
