using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage's reward-video dialog. Show opens it and keeps the callback; once AdsManager reports
/// a watched reward video while it is open, it closes and runs the callback once.
/// </summary>
public class DialogHolder : MonoBehaviour
{
    public Image image;

    Action onRewarded;

    public void Show(Action callback)
    {
        onRewarded = callback;
        gameObject.SetActive(true);
    }

    void OnEnable()
    {
        AdsManager.onRewardWatched += OnRewardWatched;
    }

    /// <summary>
    /// Closing the dialog drops the callback.
    /// </summary>
    void OnDisable()
    {
        AdsManager.onRewardWatched -= OnRewardWatched;
        onRewarded = null;
    }

    void OnRewardWatched()
    {
        Action callback = onRewarded;
        gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }
}
