using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Логика транспортировки объектов
/// </summary>
public class ObjectTransportationMission : TimedMission
{
    /// <summary>
    /// Контрольная точка, куда надо приехать
    /// </summary>
    [Space]
    public Transform targetTransform;
    public Transform endTriggerTransform;

    [Space]
    /// <summary>
    /// Текст вознаграждения
    /// </summary>
    public Text rewardText;
    public Text timerText;

    /// <summary>
    /// UI после выполнения задания
    /// </summary>
    [Space]
    public RectTransform finishUI;
    public RectTransform failUI;

    [Space]
    /// <summary>
    /// Помощь для открытия багажника в случае їго закрытия
    /// </summary>
    public Sprite openTrunkHelp;

    /// <summary>
    /// Set once the object is in the trunk; it decides whether the trunk hint comes back.
    /// </summary>
    protected bool objectPickedUp;

    /// <summary>
    /// Ссылка на навигатор
    /// </summary>
    protected NavigationTransform navigator;

    /// <summary>
    /// Багажник
    /// </summary>
    protected TrunkController CarTrunk;

    /// <summary>
    /// Вознаграждение за задание
    /// </summary>
    public int reward = 5000;

    /// <summary>
    /// Ссылка на объект денег
    /// </summary>
    protected PlayerMoney money;

    /// <summary>
    /// Ссылка на модель поведения обекта
    /// </summary>
    protected BehaviourHolder carBehaviour;

    /// <summary>
    /// Ссылка на основной контроллер
    /// </summary>
    protected GameController3 gameController;

    /// <summary>
    /// Ссылка на контроллер меню
    /// </summary>
    protected GuiController3 guiController;

    /// <summary>
    /// References are looked up before base.OnEnable, which may already reset or disable the
    /// mission.
    /// </summary>
    protected override void OnEnable()
    {
        // находим необходимые ссылки
        money = FindObjectOfType<PlayerMoney>();
        gameController = FindObjectOfType<GameController3>();
        navigator = FindObjectOfType<NavigationTransform>();
        guiController = FindObjectOfType<GuiController3>();                

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Событие поднятия объекта
    /// </summary>
    public virtual bool OnObjectCaptured()
    {
        // проверяем на начало и наличие багажника
        if (!Started || !CarTrunk)
        {
            return false;
        }
        // если багажник закрыт - выходим
        if (!carBehaviour.TrunkOpened)
        {
            guiController.ShowPopup(openTrunkHelp);
            return false;
        }

        // пытаемся добавить в багажник
        bool success = CarTrunk.PutNext() != null;

        if (success)
        {
            objectPickedUp = true;

            // The destination is revealed and marked only after the object is loaded.
            endTriggerTransform.gameObject.SetActive(true);
            navigator.Target = endTriggerTransform;
        }

        return success;
    }

    /// <summary>
    /// Задание было закончено
    /// </summary>
    /// <param name="success">Успешно ли закончено</param>
    protected override void OnMissionEnd(bool success)
    {
        base.OnMissionEnd(success);

        // Removes the handler added at start so ended missions ignore trunk events.
        BehaviourEvents.onBehaviourEvent -= BehaviourEvents_onBehaviourEvent;

        finishUI.gameObject.SetActive(success);
        failUI.gameObject.SetActive(!success);

        navigator.ClearTarget();

        timerText.text = string.Empty;
    }

    /// <summary>
    /// Сброс задания
    /// </summary>
    protected override void OnMissionReset()
    {
        objectPickedUp = false;

        // The object is shown again for a new run, with its indicators off until start.
        targetTransform.gameObject.SetActive(true);

        EnableIndicators(false);
    }

    /// <summary>
    /// Старт задания
    /// </summary>
    protected override void OnMissionStart()
    {
        base.OnMissionStart();

        // The trunk and behaviour come from the car current at start.
        CarTrunk = gameController.carController.GetComponentInChildren<TrunkController>();
        carBehaviour = gameController.carController.GetComponent<BehaviourHolder>();

        CarTrunk.indicator.enabled = !carBehaviour.TrunkOpened;               

        EnableIndicators(true);

        // The destination stays hidden until the object is loaded.
        endTriggerTransform.gameObject.SetActive(false);

        BehaviourEvents.onBehaviourEvent += BehaviourEvents_onBehaviourEvent;
    }

    /// <summary>
    /// Событие поведения багажника
    /// </summary>
    /// <param name="e">Событие</param>
    /// <param name="sender">Объект, с которым связано поведение</param>
    protected void BehaviourEvents_onBehaviourEvent(BehaviourEvents.Event e, GameObject sender)
    {
        // Only events from the player's current car are handled.
        RCC_CarControllerV3 controller = sender.GetComponentInParent<RCC_CarControllerV3>();

        if (controller && controller == gameController.carController)
        {
            switch (e)
            {
                case BehaviourEvents.Event.TRUNK_OPEN:
                    CarTrunk.indicator.enabled = false;
                    break;
                case BehaviourEvents.Event.TRUNK_CLOSE:
                    // After closing, the hint returns only while the object is not yet loaded.
                    CarTrunk.indicator.enabled = !objectPickedUp;
                    break;
            }
        }
    }

    /// <summary>
    /// Отключаем задание
    /// </summary>
    protected override void OnMissionDisable()
    {
        EnableIndicators(false);

        // The trunk is null if the mission never started, so unloading is skipped.
        if (CarTrunk)
        {
            CarTrunk.GetAll();
        }
    }

    /// <summary>
    /// Обновляем время таймера
    /// </summary>
    /// <param name="time">Текущее время</param>
    protected override void OnTimerUpdate(float time)
    {
        // Formats seconds as minutes and two-digit seconds, e.g. 90 gives "1:30".
        timerText.text = string.Format("{0}:{1:00}", (int)(time / 60), (int)(time % 60));
    }

    /// <summary>
    /// Логника вознаграждения
    /// </summary>
    protected override void OnReward()
    {
        // Money may be absent; the reward text is shown anyway.
        if (money)
        {
            money.AddMoney(reward);
        }

        rewardText.text = reward.ToString();
    }

    /// <summary>
    /// Включение - выключение индикаторов
    /// </summary>
    /// <param name="enable">Вкл/выкл</param>
    protected void EnableIndicators(bool enable)
    {
        // The target must have both an InteractiveObject and an EmissiveIndicator among its
        // children.
        targetTransform.GetComponentInChildren<InteractiveObject>().enabled = enable;
        targetTransform.GetComponentInChildren<EmissiveIndicator>().enabled = enable;
    }
}
