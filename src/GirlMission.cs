using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Задание девушка
/// </summary>
public class GirlMission : Mission
{
    /// <summary>
    /// Имя стадии для анимации девушки
    /// </summary>
    const string ANIM_STAGE_TAG = "stage";
    /// <summary>
    /// Стадия - стоит
    /// </summary>
    const int ANIM_STAGE_STAND = 0;
    /// <summary>
    /// Стадия - сидит
    /// </summary>
    const int ANIM_STAGE_SIT = 1;

    /// <summary>
    /// Индекс стартовой позиции первой девушки
    /// </summary>
    public int firstGirlPositionIndex;

    [Space]
    /// <summary>
    /// Кнопка сигнала машиной
    /// </summary>
    public Button hornButton;

    [Space]
    /// <summary>
    /// Модель девушки
    /// </summary>
    public Transform girlTransform;

    [Space]
    /// <summary>
    /// Стартовая позиция девушки
    /// </summary>
    public Transform startTransform;
    /// <summary>
    /// Позиция конца задания
    /// </summary>
    public Transform targetTransform;

    /// <summary>
    /// Триггер старта задания
    /// </summary>
    public GameObject startTrigger;
    /// <summary>
    /// Триггер конца задания
    /// </summary>
    public GameObject endTrigger;

    [Space]
    /// <summary>
    /// UI успешного завершения
    /// </summary>
    public RectTransform successUI;


    /// <summary>
    /// Префтаг первого выполнения
    /// </summary>
    public string firstGirlPrefsTag = "girls_viewed";

    [Space]
    /// <summary>
    /// Вознаграждение
    /// </summary>
    public int reward = 5000;

    [Space]
    /// <summary>
    /// Данные заданий
    /// </summary>
    public GirlMissionData[] girls = new GirlMissionData[0];

    /// <summary>
    /// Ссылка на основной контроллер
    /// </summary>
    GameController3 gameController;
    /// <summary>
    /// Ссылка на навигатор
    /// </summary>
    NavigationTransform navigator;
    /// <summary>
    /// Ссылка на аниматор девушки
    /// </summary>
    Animator girlAnimator;

    /// <summary>
    /// Ссылка на объект денег
    /// </summary>
    PlayerMoney money;

    /// <summary>
    /// Текущие данные задания
    /// </summary>
    GirlMissionData current;

    protected override void OnEnable()
    {
        // находим необходимые ссылки
        navigator = FindObjectOfType<NavigationTransform>();
        money = FindObjectOfType<PlayerMoney>();
        gameController = FindObjectOfType<GameController3>();
        // The animator is searched under the model, so the model must contain one.
        girlAnimator = girlTransform.GetComponentInChildren<Animator>();

        // получаем все девушки
        if (girls.Length == 0)
        {
            girls = GetComponentsInChildren<GirlMissionData>();
        }

        // The horn button stays hidden until the mission starts.
        hornButton.gameObject.SetActive(false);

        base.OnEnable();
    }

    /// <summary>
    /// Ставит задание в случайном месте
    /// </summary>       
    public void SetRandomPlace()
    {
        if (girls.Length > 0)
        {            
            // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1
            // may be picked.
            current = girls[Random.Range(0, girls.Length)];               

            ApplyGirlPos();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Начало миссии
    /// </summary>
    protected override void OnMissionStart()
    {
        hornButton.gameObject.SetActive(true);
        // Listeners are cleared first so repeated starts do not stack OnHorn calls.
        hornButton.onClick.RemoveAllListeners();
        hornButton.onClick.AddListener(OnHorn);

        // The finish trigger stays off until the girl is in the car, so the mission cannot finish
        // early.
        endTrigger.SetActive(false);

        // The engine is stopped so the car waits at the pickup point until the horn is used.
        gameController.carController.KillEngine();
    }

    /// <summary>
    /// Использование сигнала машины
    /// </summary>
    public void OnHorn()
    {
        // получаем место для сидения в машине
        SpawnPlacesHolder spawnPlaces = gameController.GetPlayerCar().GetComponent<SpawnPlacesHolder>();

        // устанавливаем позицию девушки
        MoveTo(spawnPlaces.girlSitPlace);

        girlAnimator.SetInteger(ANIM_STAGE_TAG, ANIM_STAGE_SIT);

        // включаем триггер финиша
        endTrigger.SetActive(true);

        // ставим в миникарту метку его
        navigator.Target = current.endTriggerPosition;

        // отключаем коллайдеры девушки для тряски машины
        EnableGirlColliders(false);

        // включаем сигнал машины
        gameController.OnBtnHornSingle();

        // отключаем кнопку сиганала
        hornButton.onClick.RemoveListener(OnHorn);
        hornButton.gameObject.SetActive(false);

        // запускаем машину
        gameController.carController.StartEngine();
    }

    /// <summary>
    /// Сброс миссии
    /// </summary>
    protected override void OnMissionReset()
    {
        // включаем коллайдеры девушек
        EnableGirlColliders(true);

        // The first run, or any run with showAlways, uses the fixed first location; later runs
        // pick a random one.
        if (ExtendedPrefs.GetBool(firstGirlPrefsTag, false) && !showAlways)
        {
            SetRandomPlace();
        }
        else
        {
            //ставим первую девушку
            current = girls[firstGirlPositionIndex];

            ApplyGirlPos();
        }
    }

    /// <summary>
    /// Задание было закончено
    /// </summary>
    /// <param name="success">Успешно ли закончено</param>
    protected override void OnMissionEnd(bool success)
    {
        //перемещаем девушку в точку конца задания
        MoveTo(targetTransform);

        girlAnimator.SetInteger(ANIM_STAGE_TAG, ANIM_STAGE_STAND);

        // убираем метку
        navigator.ClearTarget();

        // ставим галочку в префах первого просмотра
        ExtendedPrefs.SetBool(firstGirlPrefsTag, true);

        // включаем коллайдеры девушек
        EnableGirlColliders(true);

        // выводим UI успешного завершения
        successUI.gameObject.SetActive(success);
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
        // даем денег            
        money.AddMoney(reward);
    }

    /// <summary>
    /// Ставит девушку и триггеры на место
    /// </summary>
    private void ApplyGirlPos()
    {
        // ставим позицию старта задания
        startTransform.position = current.startPosition.position;
        startTransform.rotation = current.startPosition.rotation;

        // ставим позицию конца задания
        targetTransform.position = current.targetPosition.position;
        targetTransform.rotation = current.targetPosition.rotation;

        // ставим стартовый триггер
        startTrigger.transform.position = current.startTriggerPosition.position;
        startTrigger.transform.rotation = current.startTriggerPosition.rotation;

        // ставим финишный триггер
        endTrigger.transform.position = current.endTriggerPosition.position;
        endTrigger.transform.rotation = current.endTriggerPosition.rotation;

        // перемещаем девушку в неактивное положение
        MoveTo(startTransform);

        girlAnimator.SetInteger(ANIM_STAGE_TAG, ANIM_STAGE_STAND);
    }

    /// <summary>
    /// Реакция коллайдеров девушек
    /// </summary>
    /// <param name="enable">Вкл/выкл</param>
    private void EnableGirlColliders(bool enable)
    {
        // Inactive children are included so colliders on hidden parts are switched too.
        foreach(Collider c in girlTransform.GetComponentsInChildren<Collider>(true))
        {
            c.enabled = enable;
        }
    }

    /// <summary>
    /// Перемещает девушку на необходимое место
    /// </summary>
    /// <param name="to">Куда</param>
    public void MoveTo(Transform to)
    {
        // SetParent with false keeps local values; both are then zeroed to sit the model exactly
        // on the marker.
        girlTransform.SetParent(to, false);
        girlTransform.localPosition = Vector3.zero;
        girlTransform.localEulerAngles = Vector3.zero;
    }
}
