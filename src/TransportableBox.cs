using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Класс коробки для задания Boxes Mission
/// </summary>
public class TransportableBox : MonoBehaviour
{
    /// <summary>
    /// Задание
    /// </summary>
    public BoxesMission mission;

    [Space]
    /// <summary>
    /// Событие взаимодействия с объектом
    /// </summary>
    public UnityEvent onPickedUp;

    /// <summary>
    /// Событие взаимодействия с объектом
    /// </summary>
    public void OnInteract()
    {
        // The pickup event fires only when the mission accepted the box, so visuals are not hidden
        // on a refused pickup.
        if (mission.OnBoxCaptured())
        {
            onPickedUp.Invoke();
        }
    }
}
