using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Контроллер задания Freight
/// </summary>
public class FreightMissionController : TimedMission
{
    public Transform endTrigger;

    [Space]
    public Text timerText;

    /// <summary>
    /// UI после выполнения задания
    /// </summary>
    public RectTransform successUI;
    public RectTransform failUI;

    /// <summary>
    /// Ссылка на навигатор
    /// </summary>
    NavigationTransform navigator;

    /// <summary>
    /// Ссылка на основной контроллер
    /// </summary>
    GameController3 gameController;

    /// <summary>
    /// Ссылка на объект денег
    /// </summary>
    PlayerMoney money;

    /// <summary>
    /// References are looked up before base.OnEnable, which may already reset or disable the
    /// mission.
    /// </summary>
    protected override void OnEnable()
    {
        navigator = FindObjectOfType<NavigationTransform>();
        money = FindObjectOfType<PlayerMoney>();
        gameController = FindObjectOfType<GameController3>();

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Старт задания
    /// </summary>
    protected override void OnMissionStart()
    {
        base.OnMissionStart();

        // The destination is marked right at start; there is no pickup stage.
        navigator.Target = endTrigger;
    }

    /// <summary>
    /// Задание было закончено
    /// </summary>
    /// <param name="success">Успешно ли закончено</param>
    protected override void OnMissionEnd(bool success)
    {
        base.OnMissionEnd(success);

        // The navigation mark is cleared on both success and failure.
        navigator.ClearTarget();

        failUI.gameObject.SetActive(!success);
        successUI.gameObject.SetActive(success);

        timerText.text = string.Empty;
    }

    /// <summary>
    /// Сброс задания
    /// </summary>
    protected override void OnMissionReset()
    {
        
    }

    /// <summary>
    /// Отключаем задание
    /// </summary>
    protected override void OnMissionDisable()
    {
        
    }

    /// <summary>
    /// Логника вознаграждения
    /// </summary>
    protected override void OnReward()
    {        
        // The reward is fuel for the player's current car, which must have a Gasoline component.
        gameController.carController.GetComponent<Gasoline>().BuyGasoline();
    }

    /// <summary>
    /// Обновляем время таймера
    /// </summary>
    /// <param name="time">Текущее время</param>
    protected override void OnTimerUpdate(float time)
    {
        // Formats seconds as minutes and two-digit seconds, e.g. 61 gives "1:01".
        timerText.text = string.Format("{0}:{1:00}", (int)(time / 60), (int)(time % 60));
    }
}
