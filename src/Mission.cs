using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Абстрактный класс задания
/// </summary>
public abstract class Mission : MonoBehaviour
{
    /// <summary>
    /// Делегат событий задания
    /// </summary>
    /// <param name="m">Задание</param>
    public delegate void MissionDelegate(Mission m);
    /// <summary>
    /// Событие начала задания
    /// </summary>
    public event MissionDelegate onStarted;
    /// <summary>
    /// Событие по завершении задания
    /// </summary>
    public event MissionDelegate onFinished;

    /// <summary>
    /// Лог - вкл/выкл
    /// </summary>
    public bool logs;

    public bool showAlways;

    [Space]
    public bool alwaysShowTutorial;
    public RectTransform firstTimeTutorial;

    [Space]
    /// <summary>
    /// Событие, что задание закончено
    /// </summary>
    public UnityEvent onMissionFinish;

    /// <summary>
    /// Туториал был показан в текущем цикле задания
    /// </summary>
    private bool tutorialShown;

    /// <summary>
    /// Задание завершено?
    /// </summary>
    public bool Finished { get; private set; }
    /// <summary>
    /// Задание старт?
    /// </summary>
    public bool Started { get; private set; }

    /// <summary>
    /// ID для префа по завершению и показа туториала
    /// </summary>
    [Space]
    public string missionID = "ID";
    /// <summary>
    /// Имя задания
    /// </summary>
    public string missionName = "mission";
    /// <summary>
    /// Префтаг по имени задания
    /// </summary>
    protected string FinishedDatePrefTag { get { return string.Format("{0}_finished", missionName); } }

    /// <summary>
    /// Блокировать задание после того, как оно было завершено в минутах
    /// </summary>
    [Space]
    public float lockMinutesAfterComplete = 30.0f;

    /// <summary>
    /// Туториал первого выполнения был показан?
    /// </summary>
    protected bool FirstTimeTutorialShown
    {
        // Once saved the tutorial counts as shown unless alwaysShowTutorial is set; tutorialShown
        // keeps it from showing twice in one cycle.
        get { return ((PlayerPrefs.GetInt(string.Format("{0}_tutorial", missionID), -1) == 1) && !alwaysShowTutorial) || tutorialShown; }
        set
        {
            PlayerPrefs.SetInt(string.Format("{0}_tutorial", missionID), value ? 1 : -1);
        }
    }
    /// <summary>
    /// Время последнего завершения миссии этого типа (в тиках)
    /// </summary>
    public long LastFinishedDate
    {
        get
        {
            return ExtendedPrefs.GetLong(FinishedDatePrefTag, 0L);
        }
        set
        {
            ExtendedPrefs.SetLong(FinishedDatePrefTag, value);
        }
    }
    /// <summary>
    /// Время до разблокировки в тиках
    /// </summary>
    protected long TimeToUnlock
    {
        get
        {
            // Cooldown left in ticks, e.g. finished 10 minutes ago with a 30 minute lock gives 20
            // minutes' worth of ticks.
            long diff = LastFinishedDate + (long)(lockMinutesAfterComplete * TimeSpan.TicksPerMinute) - DateTime.UtcNow.Ticks;

            // Never negative, so an expired cooldown reads as zero.
            return diff <= 0 ? 0L : diff;
        }
    }

    /// <summary>
    /// Связ. с заданием объекты
    /// </summary>
    protected List<MissionObject> missionObjects = new List<MissionObject>();

    protected virtual void OnEnable()
    {
        // ищем связ. с заданием объекты
        missionObjects.Clear();

        foreach (MissionObject o in FindObjectsOfType<MissionObject>())
        {
            // Only objects owned by this mission are managed; the search covers active objects
            // only.
            if (o.owner == this)
            {
                missionObjects.Add(o);
            }
        }

        if (firstTimeTutorial)
        {
            firstTimeTutorial.gameObject.SetActive(false);
        }

        // Each enable either resets the mission or locks it out if the cooldown still runs.
        ShowMission();
    }

    protected virtual void OnDisable()
    {
        // Stops the timer and any pending delayed reset while the object is off.
        StopAllCoroutines();
    }

    /// <summary>
    /// Запуск задания
    /// </summary>
    public void StartMission()
    {
        // проверяем первый показ
        if (ShowFirstTimeTutorial())
        {
            return;
        }


        Log("Start");

        // The flags are set before the mission objects update, since visibility depends on them.
        Started = true;
        Finished = false;

        UpdateMissionObjects();

        OnMissionStart();

        if (onStarted != null)
        {
            onStarted.Invoke(this);
        }
    }

    /// <summary>
    /// Сброс задания
    /// </summary>
    public void ResetMission()
    {
        Log("Reset");

        Started = false;
        Finished = false;

        UpdateMissionObjects();

        // Clearing this lets the tutorial check run again in the next cycle.
        tutorialShown = false;

        OnMissionReset();
    }

    /// <summary>
    /// Отключение миссии
    /// </summary>
    public void DisableMission()
    {
        Log("Disable");

        Started = false;
        Finished = true;

        UpdateMissionObjects();

        OnMissionDisable();

        // Reset is scheduled when the cooldown ends; with no cooldown the delay is zero and reset
        // comes on the next frame.
        StartCoroutine(ResetMissionDelayed(TimeToUnlock / (float)TimeSpan.TicksPerSecond));
    }

    /// <summary>
    /// Скрытие миссии
    /// </summary>
    public void HideMission()
    {
        Log("Hide");

        // Hiding marks the mission finished but schedules no reset; it comes back only through
        // ShowMission.
        Started = false;
        Finished = true;

        UpdateMissionObjects();

        OnMissionDisable();
    }

    /// <summary>
    /// Показать миссию
    /// </summary>
    public void ShowMission()
    {
        Log("Show");

        // With showAlways the cooldown is ignored and the mission resets immediately.
        if (TimeToUnlock > 0 & !showAlways)
        {
            DisableMission();
        }
        else
        {
            ResetMission();
        }
    }

    /// <summary>
    /// Конец задания
    /// </summary>
    /// <param name="success">Завершено успешно?</param>
    public void FinishMission(bool success = true)
    {
        Log("Finish " + success);

        // The inspector event fires before the state changes, so listeners still see the mission
        // as started.
        onMissionFinish.Invoke();

        Started = false;
        Finished = true;

        UpdateMissionObjects();

        // записываем время миссии
        LastFinishedDate = DateTime.UtcNow.Ticks;

        if (success)
        {
            // The reward runs before OnMissionEnd so the end screens can show the reward text.
            OnReward();
        }

        OnMissionEnd(success);

        // отключаем миссию
        DisableMission();

        // The manager is told last, after this mission has already scheduled its own reset.
        if (onFinished != null)
        {
            onFinished.Invoke(this);
        }
    }

    /// <summary>
    /// The finish Checkpoint under the mission was reached: a running mission ends in success.
    /// </summary>
    void CheckpointTriggered()
    {
        if (Started)
        {
            FinishMission();
        }
    }

    /// <summary>
    /// Старт задания
    /// </summary>
    protected abstract void OnMissionStart();
    /// <summary>
    /// Задание было закончено
    /// </summary>
    /// <param name="success">Успешно ли закончено</param>
    protected abstract void OnMissionEnd(bool success);
    /// <summary>
    /// Логника вознаграждения
    /// </summary>
    protected abstract void OnReward();
    /// <summary>
    /// Сброс задания
    /// </summary>
    protected abstract void OnMissionReset();
    /// <summary>
    /// Отключаем задание
    /// </summary>
    protected abstract void OnMissionDisable();

    /// <summary>
    /// Обновление предметов миссии
    /// </summary>
    private void UpdateMissionObjects()
    {
        foreach (MissionObject mo in missionObjects)
        {
            ManagerMissionObject(mo);
        }
    }

    /// <summary>
    /// Показывает первый время сообщение
    /// </summary>
    protected virtual bool ShowFirstTimeTutorial()
    {
        // проверяем первый показ
        bool show = !FirstTimeTutorialShown;
        if (show)
        {
            Log("Show first time tutorial");

            if (firstTimeTutorial)
            {
                firstTimeTutorial.gameObject.SetActive(true);

                // The tutorial must contain a Button or this throws; its click restarts the
                // mission.
                Button b = firstTimeTutorial.GetComponentInChildren<Button>();

                b.onClick.AddListener(StartMission);
            }

            FirstTimeTutorialShown = true;
            tutorialShown = true;
        }
        else
        {
            if (firstTimeTutorial)
            {
                // Inactive objects are searched too because the tutorial may already be hidden.
                Button b = firstTimeTutorial.GetComponentInChildren<Button>(true);
                b.onClick.RemoveListener(StartMission);
            }
        }

        return show;
    }

    /// <summary>
    /// Настройка предметов миссии
    /// </summary>
    /// <param name="mo">Предмет</param>
    protected virtual void ManagerMissionObject(MissionObject mo)
    {
        switch (mo.type)
        {
            case MissionObject.MissionObjectType.DISABLE_OWNED:
                // Such objects show only while the mission is available but not running.
                mo.gameObject.SetActive(!Started && !Finished);
                break;
            case MissionObject.MissionObjectType.ENABLE_OWNED:
                // Such objects show only while the mission is running.
                mo.gameObject.SetActive(Started && !Finished);
                break;
        }
    }

    /// <summary>
    /// Ждет и сбрасывает задание коррутиной
    /// </summary>
    /// <param name="delay">Задержка</param>
    protected IEnumerator ResetMissionDelayed(float delay)
    {
        // WaitForSeconds is scaled time, so a paused game also pauses the cooldown wait.
        yield return new WaitForSeconds(delay);
        ResetMission();
    }

    /// <summary>
    /// Выводит сообщения в лог
    /// </summary>
    /// <param name="msg">Сообщение</param>
    private void Log(string msg)
    {
        if (logs)
        {
            Debug.LogFormat("Mission [{0}] : {1}", name, msg);
        }
    }
}
