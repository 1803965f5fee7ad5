using UnityEngine;

/// <summary>
/// A car's siren. Spawn shows its model on the car and Detach hides it again; while it is on,
/// the Blinker components under it flash their lights and play their sound.
/// </summary>
public class Siren : MonoBehaviour
{
    public GameObject model;

    public bool Active { get; private set; }

    void Awake()
    {
        Detach();
    }

    public void Spawn()
    {
        model.SetActive(true);
    }

    public void Detach()
    {
        SetSirenActive(false);
        model.SetActive(false);
    }

    public void SetSirenActive(bool active)
    {
        Active = active;
        // A Blinker lights up and plays its clip in OnEnable and stops in OnDisable.
        foreach (Blinker blinker in GetComponentsInChildren<Blinker>(true))
        {
            blinker.enabled = active;
        }
    }
}
