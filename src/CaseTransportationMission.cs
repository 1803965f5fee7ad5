using UnityEngine;

/// <summary>
/// Логика транспортировки кейса 
/// </summary>
public class CaseTransportationMission : ObjectTransportationMission
{
    /// <summary>
    /// Событие поднятия объекта
    /// </summary>
    /// <returns></returns>
    public override bool OnObjectCaptured()
    {
        // проверяем на начало и наличие багажника
        if (!Started || !CarTrunk)
        {
            return false;
        }

        // пытаемся добавить в багажник
        bool success = CarTrunk.PutNext() != null;

        if (success)
        {
            objectPickedUp = true;

            endTriggerTransform.gameObject.SetActive(true);
            navigator.Target = endTriggerTransform;
        }

        return success;
    }

    /// <summary>
    /// Старт задания
    /// </summary>
    protected override void OnMissionStart()
    {
        base.OnMissionStart();

        EnableIndicators(true);

        // The trunk hint is never shown for this mission, since the open trunk is not required.
        CarTrunk.indicator.enabled = false;

        // The base start subscribed to trunk events; this removes that subscription because the
        // trunk state does not matter here.
        BehaviourEvents.onBehaviourEvent -= BehaviourEvents_onBehaviourEvent;
    }
}
