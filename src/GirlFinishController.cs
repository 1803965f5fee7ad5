using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Контроллер финишной точки задания по катанию с девками
/// </summary>
public class GirlFinishController : MonoBehaviour
{
    /// <summary>
    /// Миссия (задание)
    /// </summary>
    public GirlMission girl;

    /// <summary>
    /// Максимальная остановочная скорость машины
    /// </summary>
    public float speedTreshold = 0.1f;

    [Space]
    /// <summary>
    /// Маска слоев машины
    /// </summary>
    public LayerMask mask = 0;

    /// <summary>
    /// Runs every physics step while a collider stays in the trigger, so the car finishes by
    /// stopping inside it.
    /// </summary>
    private void OnTriggerStay(Collider c)
    {
        if (Utilities.IsMaskContainsLayer(mask, c.gameObject.layer))
        {
            RCC_CarControllerV3 controller = c.GetComponentInParent<RCC_CarControllerV3>();

            if (controller)
            {
                // The Finished check stops repeated FinishMission calls while the stopped car
                // remains in the trigger.
                if (controller.speed < speedTreshold && !girl.Finished)
                {
                    girl.FinishMission();
                }
            }
        }
    }
}
