/*
 * Animates a full-screen transition image by scaling its RectTransform in per-frame coroutines.
 * Open grows the image and then hides it. Close activates it, shrinks it and leaves it shown.
 * CloseOpen chains a shrink, a brief background flash and a grow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SphincterManager : MonoBehaviour
{
    public GameObject sphincterImage;
    public GameObject bgImage;

    private RectTransform sphincterTransform;

    private void Awake()
    {
        sphincterTransform = sphincterImage.GetComponent<RectTransform>();
    }

    public void CloseOpen()
    {
        StartCoroutine(CloseOpenEnum());
    }

    IEnumerator CloseOpenEnum()
    {
        // With these arguments the image shrinks from 1 to 0.2 at 2 units per second, about 0.4 s.
        // The background then shows for 0.2 s. Finally the image grows from 0.2 to 5.5 at 4 per
        // second, about 1.3 s, and is hidden.
        yield return StartCoroutine(ScaleDown(0f, 1f, 0.2f, 2f));
        ShowBG();
        yield return new WaitForSeconds(0.2f);
        HideBG();
        yield return StartCoroutine(ScaleUp(0f, 0.2f, 5.5f, 4f));
    }

    public void Open(float delay = 0f)
    {
        StartCoroutine(ScaleUp(delay));
    }

    public void Close(float delay = 0f)
    {
        StartCoroutine(ScaleDown(delay));
    }

    IEnumerator ScaleUp(float delay = 0f, float startScale = 1f, float maxScale = 5.5f,
                        float diff = 8f)
    {
        yield return new WaitForSeconds(delay);

        float scale = startScale;

        // The step depends on Time.deltaTime, so the loop overshoots slightly and the scale is
        // snapped to maxScale afterwards. The z scale is set to 0 on every frame.
        while (scale <= maxScale)
        {
            sphincterTransform.localScale = new Vector3(scale, scale, 0);
            scale += diff * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        sphincterTransform.localScale = new Vector3(maxScale, maxScale, 0);
        Hide();
    }

    IEnumerator ScaleDown(float delay = 0f, float startScale = 5f, float minScale = 1f,
                          float diff = 12f)
    {
        // The image is activated before the delay, so it stays visible while waiting.
        Show();
        yield return new WaitForSeconds(delay);

        float scale = startScale;

        while (scale >= minScale)
        {
            sphincterTransform.localScale = new Vector3(scale, scale, 0);
            scale -= diff * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        sphincterTransform.localScale = new Vector3(minScale, minScale, 0);
    }

    public void Show()
    {
        sphincterImage.SetActive(true);
    }

    public void Hide()
    {
        sphincterImage.SetActive(false);
    }

    public void ShowBG()
    {
        bgImage.SetActive(true);
    }

    public void HideBG()
    {
        bgImage.SetActive(false);
    }
}
