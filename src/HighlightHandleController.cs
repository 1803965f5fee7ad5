/*
 * On the first run, enables every child HighlightHandle, including inactive ones, for a few
 * seconds; otherwise it disables them. PlayerPrefs remembers that the first run has happened.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HighlightHandleController : MonoBehaviour 
{
    public float firstTimeShow = 5;

    private HighlightHandle[] highlightHandles = new HighlightHandle[0]; 

    public static bool IsShown
    {
        get
        {
            // The key FirstRun holds 1 once the handles have been shown; any other value,
            // including the default -1, counts as not shown.
            return PlayerPrefs.GetInt("FirstRun", -1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("FirstRun", value ? 1 : -1);
        }
    }

    void Start()
    {
        highlightHandles = GetComponentsInChildren<HighlightHandle>(true);

        if (!IsShown)
        {
            Show(firstTimeShow);
        }
        else
        {
            Hide();
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
        Hide();
    }

    public void Show(float time = 5)
    {
        StartCoroutine(ShowCoroutine(time));
        // Marked as shown at once, before the handles turn on a frame later, so disabling in
        // between still counts as shown.
        IsShown = true;
    }

    public void Hide()
    {
        foreach(HighlightHandle hh in highlightHandles)
        {
            hh.enabled = false;
        }
    }

    IEnumerator ShowCoroutine(float enableTime)
    {
        yield return null;

        foreach (HighlightHandle hh in highlightHandles)
        {
            hh.enabled = true;
        }

        yield return new WaitForSeconds(enableTime);

        Hide();
    }
}
