/*
 * Fades this object's SpriteRenderer alpha to a target over a given time, using unscaled time so
 * fades still run when Time.timeScale is zero. Each call first stops every coroutine on the
 * component, so a new fade replaces one in progress and starts from the current alpha. isActive
 * changes at the call, not when the fade ends.
 */
using UnityEngine;
using System.Collections;

public class BackgroundController : MonoBehaviour
{

    public bool isActive;

    private Coroutine fadeInCoroutine = null;
    private Coroutine fadeOutCoroutine = null;

    public void FadeOut(float fadeTime)
    {
        StopAllCoroutines();
        fadeOutCoroutine = StartCoroutine(FadeOutRoutine(fadeTime));

        isActive = false;
    }

    private IEnumerator FadeOutRoutine(float fadeTime)
    {
        float elapsed = 0;
        float perc = 0;

        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        float startAlpha = sprite.color.a;

        // perc is elapsed/fadeTime clamped to 0..1; with fadeTime 0.5 and 0.1 s frames, it reaches
        // 1 after five frames. Each in-loop alpha uses the previous frame's perc, so the
        // assignment after the loop is what lands exactly on the target.
        while (perc < 1)
        {
            Color color = sprite.color;
            color.a = Mathf.Lerp(startAlpha, 0, perc);
            sprite.color = color;

            elapsed += Time.unscaledDeltaTime;
            perc = Mathf.Clamp01(elapsed / fadeTime);
            yield return null;
        }

        Color color2 = sprite.color;
        color2.a = Mathf.Lerp(color2.a, 0, perc);
        sprite.color = color2;
    }

    public void FadeIn(float fadeTime, float alpha)
    {
        StopAllCoroutines();
        fadeInCoroutine = StartCoroutine(FadeInRoutine(fadeTime, alpha));

        isActive = true;
    }

    private IEnumerator FadeInRoutine(float fadeTime, float alpha)
    {

        float elapsed = 0;
        float perc = 0;

        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        float startAlpha = sprite.color.a;

        // Enabled as soon as a fade-in starts; the fade-out path leaves the collider as it is.
        collider.enabled = true;

        while (perc < 1)
        {
            Color color = sprite.color;
            color.a = Mathf.Lerp(startAlpha, alpha, perc);
            sprite.color = color;

            elapsed += Time.unscaledDeltaTime;
            perc = Mathf.Clamp01(elapsed / fadeTime);
            yield return null;
        }

        Color color2 = sprite.color;
        color2.a = Mathf.Lerp(color2.a, alpha, perc);
        sprite.color = color2;
    }

}
