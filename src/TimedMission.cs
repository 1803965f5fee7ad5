using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Задание с таймером
/// </summary>
public abstract class TimedMission : Mission
{
    /// <summary>
    /// Время обновления таймера
    /// </summary>
    protected float TimerUpdateTime { get; set; }
    /// <summary>
    /// Корутин таймера
    /// </summary>
    IEnumerator timerCoroutine;

    /// <summary>
    /// Время, отведенное для миссии в секундах
    /// </summary>
    public float missionTime = 300;

    protected override void OnEnable()
    {
        // Set before base.OnEnable, since the base may reset the mission and the timer reads this
        // step.
        TimerUpdateTime = 0.5f;

        base.OnEnable();
    }

    /// <summary>
    /// Старт миссии 
    /// </summary>
    protected override void OnMissionStart()
    {
        // запускаем корутин таймера
        timerCoroutine = StopMissionByTimer();
        // The coroutine is kept so OnMissionEnd can stop exactly this timer.
        StartCoroutine(timerCoroutine);
    }

    /// <summary>
    /// Миссия завершилась
    /// </summary>
    /// <param name="success"></param>
    protected override void OnMissionEnd(bool success)
    {
        // останавливаем корутин таймера
        StopCoroutine(timerCoroutine);
    }

    /// <summary>
    /// Обовляет текущее время выполнения
    /// </summary>
    /// <param name="time">Текущее время</param>
    protected abstract void OnTimerUpdate(float time);

    /// <summary>
    /// Корутин останавливающий таймер при наступлении времени
    /// </summary>
    IEnumerator StopMissionByTimer()
    {
        float timer = missionTime;

        // One frame is skipped so the first display comes after start has finished.
        yield return null;

        // With 300 s and a 0.5 s step the display runs from 300 down to 0, then the mission fails
        // about half a second later.
        while (timer >= 0)
        {
            // обновляем таймер
            OnTimerUpdate(timer);

            yield return new WaitForSeconds(TimerUpdateTime);

            timer -= TimerUpdateTime;           
        }

        // провальный конец задания
        FinishMission(false);

        yield return null;
    }
}
