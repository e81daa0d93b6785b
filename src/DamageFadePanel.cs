/*
 * Flashes a CanvasGroup overlay in, holds it, then fades it out whenever ShowDamageEffect is
 * called, running one coroutine at a time whose handle is kept in fadeRoutine.
 */
using System.Collections;
using UnityEngine;

public class DamageFadePanel : MonoBehaviour
{
    [SerializeField] private float fadeInTime = 0.1f;     // quick flash in
    [SerializeField] private float visibleTime = 0.15f;   // stay visible briefly
    [SerializeField] private float fadeOutTime = 0.4f;    // slower fade out

    [SerializeField] private CanvasGroup canvasGroup;
    private Coroutine fadeRoutine;

    private void Awake()
    {
        if (canvasGroup == null)
        {
            // Try to grab CanvasGroup automatically
            canvasGroup = GetComponent<CanvasGroup>();
        }

        // The panel starts invisible and lets clicks pass through. This needs a CanvasGroup that
        // is either assigned or present on the same object.
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
    }

    public void ShowDamageEffect()
    {
        if (fadeRoutine != null)
        {
            // Stopping the running sequence lets a new hit restart the flash from alpha 0, instead
            // of two coroutines fighting over alpha.
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = StartCoroutine(FadeSequence());
    }

    private IEnumerator FadeSequence()
    {
        // Fade in
        float t = 0;
        while (t < fadeInTime)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(0f, 1f, t / fadeInTime);
            yield return null;
        }
        // The last frame can push t past fadeInTime, so alpha is pinned to exactly 1.
        canvasGroup.alpha = 1f;

        // Stay visible
        yield return new WaitForSeconds(visibleTime);

        // Fade out
        t = 0;
        while (t < fadeOutTime)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, t / fadeOutTime);
            yield return null;
        }
        canvasGroup.alpha = 0f;

        fadeRoutine = null;
    }
}
