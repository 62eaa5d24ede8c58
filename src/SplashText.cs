/*
 * Shows queued popups with a title, subtitle and image one at a time, fading each in, holding it,
 * then fading it out. The queue and the isDisplaying flag are static, so EnqueueSplashText can be
 * called from anywhere and every SplashText instance draws from the same queue. Update starts the
 * next entry only while nothing is displaying; FadeIn sets the flag and FadeOut clears it at the
 * end.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SplashText : MonoBehaviour
{
    public float fadeInDuration = 1f;
    public float displayDuration = 5f;
    public float fadeOutDuration = 1f;

    public TextMeshProUGUI titleText;
    public TextMeshProUGUI subtitleText;
    public Image splashImage;
    
    private static Queue<SplashInfo> splashQueue = new Queue<SplashInfo>();
    /// <summary>
    /// True from the start of FadeIn to the end of FadeOut; ResetSplashQueue also clears it, which
    /// lets Update start a new entry even during a fade.
    /// </summary>
    private static bool isDisplaying = false;
    
    private void Start()
    {
        // Set the initial alpha values of the texts and image to zero
        SetAlpha(titleText, 0f);
        SetAlpha(subtitleText, 0f);
        SetAlpha(splashImage, 0f);
    }

    private void Update()
    {
        // Dequeuing only when idle keeps popups from overlapping; each one lasts fadeInDuration +
        // displayDuration + fadeOutDuration seconds, 7 by default.
        if (splashQueue.Count > 0 && !isDisplaying)
        {
            SplashInfo nextSplash = splashQueue.Dequeue();
            SetText(nextSplash.title, nextSplash.subtitle);
            SetImage(nextSplash.image);

            StartCoroutine(FadeIn());
        }
    }
    
    public static void EnqueueSplashText(string title, string subtitle, Sprite image)
    {
        SplashInfo splashInfo = new SplashInfo(title, subtitle, image);
        splashQueue.Enqueue(splashInfo);
    }

    /// <summary>
    /// Drops all pending popups and marks the display idle.
    /// </summary>
    public static void ResetSplashQueue()
    {
        splashQueue.Clear();
        isDisplaying = false;
    }
    
    private IEnumerator FadeIn()
    {
        isDisplaying = true;
        
        float elapsedTime = 0f;
        while (elapsedTime < fadeInDuration)
        {
            elapsedTime += Time.deltaTime;
            // The ratio passes 1 on the last frame, and Mathf.Lerp clamps it, so alpha ends at
            // exactly 1.
            float t = Mathf.Lerp(0f, 1f, elapsedTime / fadeInDuration);

            // Update the alpha values of the texts and image
            SetAlpha(titleText, t);
            SetAlpha(subtitleText, t);
            SetAlpha(splashImage, t);

            yield return null;
        }

        yield return new WaitForSeconds(displayDuration);

        // Start fading out
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        float elapsedTime = 0f;
        while (elapsedTime < fadeOutDuration)
        {
            elapsedTime += Time.deltaTime;
            // Mathf.Lerp clamps the ratio here too, so alpha ends at exactly 0.
            float t = Mathf.Lerp(1f, 0f, elapsedTime / fadeOutDuration);

            // Update the alpha values of the texts and image
            SetAlpha(titleText, t);
            SetAlpha(subtitleText, t);
            SetAlpha(splashImage, t);

            yield return null;
        }
        
        isDisplaying = false;
    }

    /// <summary>
    /// Works for both TextMeshProUGUI and Image since both derive from Graphic; only alpha changes,
    /// so the color set in the Inspector is kept.
    /// </summary>
    private void SetAlpha(Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    private void SetText(string title, string subtitle)
    {
        titleText.text = title;
        subtitleText.text = subtitle;
    }

    private void SetImage(Sprite sprite)
    {
        splashImage.sprite = sprite;
    }
    
    private class SplashInfo
    {
        public string title;
        public string subtitle;
        public Sprite image;

        public SplashInfo(string title, string subtitle, Sprite image)
        {
            this.title = title;
            this.subtitle = subtitle;
            this.image = image;
        }
    }
}
