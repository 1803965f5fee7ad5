using UnityEngine;

/// <summary>
/// Данные для задания девушка
/// </summary>
public class GirlMissionData : MonoBehaviour
{
    /// <summary>
    /// Позиция старта
    /// </summary>
    public Transform startPosition;
    /// <summary>
    /// Позиция финиша
    /// </summary>
    public Transform targetPosition;    

    [Space]
    /// <summary>
    /// Позиция триггера начала задания
    /// </summary>
    public Transform startTriggerPosition;
    /// <summary>
    /// Позиция триггера конца задания
    /// </summary>
    public Transform endTriggerPosition;
}
