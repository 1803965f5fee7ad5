using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Класс транспортируемого объекта
/// </summary>
public class TransportableObject : MonoBehaviour
{
    /// <summary>
    /// Миссия транспортировки
    /// </summary>
    public ObjectTransportationMission mission;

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
        // The pickup event fires only when the mission accepted the object.
        if (mission.OnObjectCaptured())
        {
            onPickedUp.Invoke();
        }
    }
}
