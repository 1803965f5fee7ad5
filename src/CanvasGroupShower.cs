/*
 * Eases the CanvasGroup's alpha from startValue toward endValue with Mathf.SmoothDamp each frame,
 * with durationTime as the smoothing time; enabling or disabling snaps alpha back to startValue.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupShower : MonoBehaviour {

    #region Variables

    private CanvasGroup group;

    [Space]
    public float startValue = 0f;
    public float endValue = 1f;

    public float durationTime = 1f;
    private float velocity = 0f;
    private float currentValue;

    #endregion

    #region Main Methods

    private void Update() {
        currentValue = Mathf.SmoothDamp(currentValue, endValue, ref velocity, durationTime);
        UpdateGroup();
    }

    private void OnEnable() {
        // The group is fetched on enable, which runs before any Update, so UpdateGroup has it set
        // by then.
        group = GetComponent<CanvasGroup>();
        currentValue = startValue;
        UpdateGroup();
    }

    private void OnDisable() {
        currentValue = startValue;
        UpdateGroup();
    }

    private void UpdateGroup() {
        group.alpha = currentValue;
    }

    #endregion
}
