using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Менеджер миссий - контролирует, чтобы была активна только одна миссия
/// </summary>
public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Ссылка на активную в данный момент миссию
    /// </summary>
    private Mission activeMission;
    /// <summary>
    /// Все миссии
    /// </summary>
    private List<Mission> missions = new List<Mission>();

    private void OnEnable()
    {
        // ищем все миссии
        missions.Clear();
        // Only missions active at this point are found and subscribed.
        missions = new List<Mission>(FindObjectsOfType<Mission>());

        // подписуемся на их события
        foreach (Mission m in missions)
        {
            m.onFinished += OnMissionFinished;
            m.onStarted += OnMissionStarted;
        }
    }

    /// <summary>
    /// Обработка начала миссии
    /// </summary>
    /// <param name="mission">Миссия</param>
    private void OnMissionStarted(Mission mission)
    {
        activeMission = mission;

        // скрываем все другие миссии
        foreach (Mission m in missions)
        {
            // Starting one mission hides every other one, so only one runs at a time.
            if (m != activeMission)
            {
                m.HideMission();
            }
        }
    }

    /// <summary>
    /// Обработка конца миссии
    /// </summary>
    /// <param name="mission">Миссия</param>
    private void OnMissionFinished(Mission mission)
    {
        // активизируем все другие миссии
        foreach (Mission m in missions)
        {
            // Others are shown again through ShowMission, so those still cooling down stay locked.
            if (m != mission)
            {
                m.ShowMission();
            }
        }

        if (activeMission == mission)
        {
            activeMission = null;
        }
    }

    private void OnDisable()
    {
        foreach (Mission m in missions)
        {
            m.onStarted -= OnMissionStarted;
            m.onFinished -= OnMissionFinished;
        }
    }
}
