using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Задание ящиков
/// </summary>
public class BoxesMission : TimedMission
{
    [Space]
    /// <summary>
    /// Контейнер с коробками
    /// </summary>
    public Transform boxesContainerTransform;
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
    /// Ссылка на навигатор
    /// </summary>
    NavigationTransform navigator;

    /// <summary>
    /// Багажник
    /// </summary>
    TrunkController CarTrunk;

    /// <summary>
    /// Вознаграждение за задание
    /// </summary>
    public int reward = 5000;

    /// <summary>
    /// Ссылка на объект денег
    /// </summary>
    PlayerMoney money;

    /// <summary>
    /// Ссылка на модель поведения обекта
    /// </summary>
    BehaviourHolder carBehaviour;

    /// <summary>
    /// Ссылка на основной контроллер
    /// </summary>
    GameController3 gameController;

    /// <summary>
    /// Ссылка на контроллер меню
    /// </summary>
    GuiController3 guiController;

    /// <summary>
    /// Текущее кол-во коробок
    /// </summary>
    public int CurrentCount { get; protected set; }

    /// <summary>
    /// Боксы
    /// </summary>
    InteractiveObject[] boxes = new InteractiveObject[0];

    /// <summary>
    /// References are looked up before base.OnEnable, because the base class resets or disables the
    /// mission there and the overrides already need them.
    /// </summary>
    protected override void OnEnable()
    {
        // находим необходимые ссылки
        money = FindObjectOfType<PlayerMoney>();
        gameController = FindObjectOfType<GameController3>();
        guiController = FindObjectOfType<GuiController3>();
        navigator = FindObjectOfType<NavigationTransform>();
        // получаем все коробки
        boxes = boxesContainerTransform.GetComponentsInChildren<InteractiveObject>(true);

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Событие взаимодействия с объектом
    /// </summary>
    public bool OnBoxCaptured()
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
            CurrentCount++;

            // прошли все коробки
            if (CurrentCount == boxes.Length)
            {
                endTriggerTransform.gameObject.SetActive(true);
                navigator.Target = endTriggerTransform;
            }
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

        // Unsubscribing here matches the subscription in OnMissionStart, so a finished mission
        // stops reacting to trunk events.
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
        // Reset restores all boxes and hides their indicators until the mission is actually
        // started.
        CurrentCount = 0;

        foreach(InteractiveObject box in boxes)
        {
            box.gameObject.SetActive(true);
        }

        EnableBoxesIndicators(false);
    }

    /// <summary>
    /// Старт задания
    /// </summary>
    protected override void OnMissionStart()
    {
        base.OnMissionStart();

        // The trunk and behaviour are taken from the car current at start, so a car swap
        // mid-mission is not followed.
        CarTrunk = gameController.carController.GetComponentInChildren<TrunkController>();
        carBehaviour = gameController.carController.GetComponent<BehaviourHolder>();

        // The trunk hint glows only while the trunk is closed.
        CarTrunk.indicator.enabled = !carBehaviour.TrunkOpened;

        EnableBoxesIndicators(true);        

        // The finish trigger stays hidden until all boxes are loaded.
        endTriggerTransform.gameObject.SetActive(false);

        BehaviourEvents.onBehaviourEvent += BehaviourEvents_onBehaviourEvent;
    }

    /// <summary>
    /// Событие поведения багажника
    /// </summary>
    /// <param name="e">Событие</param>
    /// <param name="sender">Объект, с которым связано поведение</param>
    private void BehaviourEvents_onBehaviourEvent(BehaviourEvents.Event e, GameObject sender)
    {
        // Events from any car arrive here; only those from the player's current car are handled.
        RCC_CarControllerV3 controller = sender.GetComponentInParent<RCC_CarControllerV3>();

        if (controller && controller == gameController.carController)
        {
            switch (e)
            {
                case BehaviourEvents.Event.TRUNK_OPEN:
                    CarTrunk.indicator.enabled = false;
                    break;
                case BehaviourEvents.Event.TRUNK_CLOSE:
                    // After closing, the trunk hint returns only while boxes remain to be loaded.
                    CarTrunk.indicator.enabled = CurrentCount < boxes.Length;
                    break;
            }
        }
    }

    /// <summary>
    /// Отключаем задание
    /// </summary>
    protected override void OnMissionDisable()
    {
        EnableBoxesIndicators(false);

        // The trunk is null if the mission was disabled before it ever started, so unloading is
        // skipped.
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
        // Formats seconds as minutes and two-digit seconds, e.g. 125.4 gives "2:05".
        timerText.text = string.Format("{0}:{1:00}", (int)(time / 60), (int)(time % 60));
    }

    /// <summary>
    /// Логника вознаграждения
    /// </summary>
    protected override void OnReward()
    {
        // Money may be absent from the scene; the reward text is still shown.
        if (money)
        {
            money.AddMoney(reward);
        }

        rewardText.text = reward.ToString();
    }

    /// <summary>
    /// Реакция боксов на вкл/выкл
    /// </summary>
    /// <param name="enable">Включить/выключить </param>
    private void EnableBoxesIndicators(bool enable)
    {
        foreach(var box in boxes)
        {
            box.enabled = enable;
            // Every box must carry an EmissiveIndicator or this throws.
            box.GetComponent<EmissiveIndicator>().enabled = enable;
        }
    }
}
