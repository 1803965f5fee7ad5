/*
 * Forwards the component's enable and disable callbacks to UnityEvents set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class ObjectEvents : MonoBehaviour
{
    public UnityEvent onEnabled;
    public UnityEvent onDisabled;

    void OnEnable()
    {
        onEnabled.Invoke();
    }

    void OnDisable()
    {
        onDisabled.Invoke();
    }
}
