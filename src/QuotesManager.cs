/*
 * Shows a quote bubble that trails the player: Awake grabs the PlayerController at the hierarchy
 * root and unparents itself, and Update lerps toward it each frame. PlayQuote sets the text and
 * scales the object in, and Update hides it once its timer reaches StandarQuoteDuration. Calls
 * made while a quote is showing are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class QuotesManager : MonoBehaviour
{
    public static QuotesManager Instance;

    public float FollowSpeed;
    public Text Text;

    private PlayerController owner;

    public List<string> Quotes;

    bool IsShowing;

    public string Path = "Assets/Resources/Quotes.txt";
    public float StandarQuoteDuration = 4;

    float timer;
    void Awake()
    {
        Instance = this;

        owner = transform.root.GetComponent<PlayerController>();
        // Unparenting after reading owner lets the follow lerp lag behind the player instead of
        // moving rigidly with it.
        transform.SetParent(null);
    }

    void Update()
    {
        transform.position = Vector3.Lerp(transform.position, owner.transform.position, FollowSpeed * Time.deltaTime);

        if (timer < StandarQuoteDuration) 
            timer += Time.deltaTime;
        else if (IsShowing)
            HideQuote();
    }

    public void PlayQuote(string text)
    {
        if (IsShowing)
            return;

        timer = 0;

        IsShowing = true;
        Text.text = text;

        LeanTween.scale(gameObject, Vector3.one, .3f).setEase(LeanTweenType.easeOutElastic);
    }

    public void PlayQuote()
    {
        if (IsShowing)
            return;

        timer = 0;

        IsShowing = true;
        // Integer Random.Range excludes its maximum, so any index from 0 to Count-1 can be picked.
        Text.text = Quotes[Random.Range(0, Quotes.Count)];

        LeanTween.scale(gameObject, Vector3.one, .3f).setEase(LeanTweenType.easeOutElastic);
    }

    public void HideQuote()
    {
        IsShowing = false;

        LeanTween.scale(gameObject, Vector3.zero, .3f).setEase(LeanTweenType.linear);
    }
}
