/*
 * Fades the CanvasGroup's alpha in or out each time the object is enabled. A coroutine resets
 * progress to zero and shows the starting alpha, then waits delayTime. It then advances progress
 * by frame time divided by fadeDuration until progress leaves the 0 to 1 range, and disabling the
 * object stops it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFader : MonoBehaviour {

    #region Enums

    public enum FadeType {
        FADE_IN,
        FADE_OUT
    }

    #endregion

    #region Variables

    private CanvasGroup group;

    public FadeType type;

    public float fadeDuration = 1f;

    [Space]
    public float delayTime = 0f;

    private float value = 0f;

    #endregion

    #region Main Methods

    private void Awake() {
        group = GetComponent<CanvasGroup>();
    }

    private void OnEnable() {
        value = 0f;

        StartCoroutine(UpdateFade());
    }

    private void OnDisable() {
        StopAllCoroutines();
    }

    private IEnumerator UpdateFade() {
        UpdateFade(value);
        yield return new WaitForSeconds(delayTime);

        // The loop ends once value passes 1, and Mathf.Lerp clamps its t, so the last call still
        // lands exactly on the end alpha; with fadeDuration 1 and 0.02 s frames this takes about
        // 50 steps.
        while (value >= 0f && value <= 1f) {
            UpdateFade(value);

            yield return new WaitForSeconds(Time.deltaTime);

            value += Time.deltaTime / fadeDuration;
        }

        UpdateFade(value);
    }

    private void UpdateFade(float bias) {
        switch (type) {
            case FadeType.FADE_IN:
                group.alpha = Mathf.Lerp(0f, 1f, value);
                break;
            case FadeType.FADE_OUT:
                group.alpha = Mathf.Lerp(1f, 0f, value);
                break;
        }
    }

    #endregion

}
