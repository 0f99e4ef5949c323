/*
 * Runs a speech bubble singleton. PlayQuote sets the text and stretches the bubble open on x, and
 * with a nonzero duration a coroutine waits, hides the bubble and runs the optional callback.
 * LevelManager chains speeches by starting the next one inside this callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SantaSpeechCanvas : MonoBehaviour
{
    public static SantaSpeechCanvas Instance;

    public TextMeshProUGUI Text;
    public List<string> Quotes;

    public string Path = "Assets/Resources/SantaQuotes.txt";
    
    private void Awake()
    {
        Instance = this;
    }

    public void PlayQuote(string text, float duration,System.Action OnComplete)
    {
        Text.text = text;
        LeanTween.scaleX(gameObject,1,0.3f).setEase(LeanTweenType.easeOutElastic);

        // With duration 0 the bubble stays open and OnComplete never runs.
        if (duration != 0)
            StartCoroutine(Wait(duration,OnComplete));
    }

    public void PlayQuote(string text = "", float duration = 0)
    {
        Text.text = text;

        // An empty or null text picks a random entry from Quotes instead.
        if (string.IsNullOrEmpty(text))
        {
            Text.text = Quotes[Random.Range(0,Quotes.Count)];
        }

        LeanTween.scaleX(gameObject, 1, 0.3f).setEase(LeanTweenType.easeOutElastic);

        if (duration != 0)
            StartCoroutine(Wait(duration));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the wait does not advance while timeScale is 0.
    /// </summary>
    IEnumerator Wait(float time,System.Action onComplete = null)
    {
        yield return new WaitForSeconds(time);
        HideQuote();
        if (onComplete != null)
            onComplete.Invoke();
    }

    public void HideQuote()
    {
        LeanTween.scaleX(gameObject, 0, 0.3f).setEase(LeanTweenType.linear);
    }
}
