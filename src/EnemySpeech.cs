/*
 * Shows a speech bubble by setting its text and tweening this object's X scale to 1, and hides it
 * by tweening the scale back to 0. A nonzero duration starts the Wait coroutine, which hides the
 * bubble, may ask SantaSpeechCanvas to answer for 3 seconds, then runs any callback. A zero
 * duration leaves the bubble up until HideQuote is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpeech : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static EnemySpeech Instance;

    public TMPro.TextMeshProUGUI Text;

    public List<string> Quotes;

    public string Path = "Assets/Resources/EnemyQuotes.txt";

    private bool santaResponse;

    private void Awake()
    {
        Instance = this;
    }

    public void PlayQuote(string text, float duration, Action OnComplete)
    {
        Text.text = text;

        LeanTween.scaleX(gameObject, 1f, 0.3f).setEase(LeanTweenType.easeOutElastic);

        if (duration != 0)
        {
            StartCoroutine(Wait(duration, OnComplete));
        }
    }

    public void PlayQuote(string text = "", float duration = 0, bool santaResponse = false)
    {
        this.santaResponse = santaResponse;

        Text.text = text;

        if (string.IsNullOrEmpty(text))
        {
            Text.text = Quotes[UnityEngine.Random.Range(0, Quotes.Count)];
        }

        LeanTween.scaleX(gameObject, 1f, 0.3f).setEase(LeanTweenType.easeOutElastic);

        if(duration != 0)
        {
            StartCoroutine(Wait(duration));
        }
    }

    IEnumerator Wait(float time, Action action = null)
    {
        yield return new WaitForSeconds(time);
        HideQuote();

        // The flag is read when the wait ends, so it holds whatever the three-parameter overload
        // last stored; the callback overload never changes it.
        if (santaResponse)
        {
            SantaSpeechCanvas.Instance.PlayQuote(string.Empty, 3f);
        }

        action?.Invoke();
    }

    public void HideQuote()
    {
        LeanTween.scaleX(gameObject, 0f, 0.3f).setEase(LeanTweenType.linear);
    }
}
