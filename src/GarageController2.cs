/*
 * Runs the garage scene. Every car's garage model is spawned hidden under carContainer, and one is
 * shown at a time by currentCarIndex. That index is used for both contentSettings.cars and
 * carContainer's children, so the two match only while the container holds exactly the models
 * LoadCars made, in list order. UpdateCurrentCar fetches the shown car's CarTuningController and
 * calls UpdateButtons, which builds the buy, store and unlock-countdown controls. Colour buttons
 * are rebuilt for chassis or wheels, locked colours open a reward-video or remaining-time dialog,
 * and painting mode swaps canvases and hands the car to the BrushPaint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Rendering;
using RALNEDEX;

public class GarageController2 : MonoBehaviour
{
    public GameObject dialogNoConnection;
    public GameObject dialogNoVideo;

    public GameObject dialogShowVideo;
    public GameObject dialogTimeRemain;

    [Space]
    public GameObject btnNext;
    public GameObject btnPrevious;

    public Transform colorButtons;
    /// <summary>
    /// One per child of colorButtons, filled in Start in child order; UpdateColors rebinds each to
    /// the colour slot with the same index.
    /// </summary>
    protected ColorButton[] buttons = new ColorButton[0];

    [Space]
    public Button buyButton;
    public Text priceText;

    [Space]
    public Text purchasePriceText;

    [Space]
    public GameObject availableCarButtons;
    public GameObject lockObject;
    public Text carLockTimerText;

    [Space]
    public Slider toneSlider;
    [Space]
    public Canvas mainCanvas;
    public Canvas paintCanvas;

    /// <summary>
    /// Index of the locked colour whose reward dialog was last opened; -1 until then.
    /// </summary>
    private int tempButtonIndex = -1;

    [Space]
    public Transform carContainer;

    [Space]
    public InputField numberField;

    /// <summary>
    /// Painting
    /// </summary>
    [Space]
    public BrushPaint painter;

    /// <summary>
    /// Values
    /// </summary>
    [Space]
    public Text powerText;
    public Text maxSpeedText;

    [Space]
    public Text updateText;
    public int updateIndex = 0;
    [Header("Painting")]
    public bool showDebugInfo;
    /// <summary>
    /// Graphics APIs on which Start hides every paint button.
    /// </summary>
    public List<GraphicsDeviceType> badGraphicDeviceTypes = new List<GraphicsDeviceType>();
    public GameObject[] paintButtons = new GameObject[0];
    protected BrushButton[] brushButtons = new BrushButton[0];

    protected int currentCarIndex;
    protected string currentCarId;
    protected GameObject currentCar;

    protected CarTuningController tuningController;

    protected TimeDialogHolder timedDialog;
    protected DialogHolder videoDialog;

    /// <summary>
    /// The locked colour whose reward dialog was last opened, set together with tempButtonIndex.
    /// </summary>
    private CarTuningController.ColorState tempState;

    /// <summary>
    /// Tick count read from PlayerInfo in Start; ByTime colour locks and car unlock hours are
    /// counted from it.
    /// </summary>
    private long firstLaunchDate;

    private ContentSettings contentSettings;

    private IAPButton lockButton;

    /// <summary>
    /// The unlock countdown of the shown car, while it runs.
    /// </summary>
    private IEnumerator carLockTimer;

    #region Overrides
    void Start()
    {
        // Set first, since LoadCars and the car lookup below read it.
        contentSettings = ContentSettings.Instance;

        RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;

        // Passing true includes inactive children, so the button is found while lockObject is
        // hidden.
        lockButton = lockObject.GetComponentInChildren<IAPButton>(true);

        buttons = new ColorButton[colorButtons.childCount];

        for (var i = 0; i < buttons.Length; i++)
            buttons[i] = colorButtons.GetChild(i).GetComponent<ColorButton>();

        // Must run before UpdateCurrentCar, which takes the spawned models from carContainer.
        LoadCars();

        timedDialog = dialogTimeRemain.GetComponent<TimeDialogHolder>();
        videoDialog = dialogShowVideo.GetComponent<DialogHolder>();
        var tempCar = contentSettings.FindCarById(PlayerInfo.CurrentCar);

        // A stored id that matches no car falls back to the first car and is saved back, so the
        // stored id and the index agree from here on.
        if (tempCar == null)
        {
            tempCar = contentSettings.cars[0];
            PlayerInfo.CurrentCar = tempCar.id;
        }

        currentCarIndex = contentSettings.cars.IndexOf(tempCar);
        UpdateCurrentCar();

        firstLaunchDate = PlayerInfo.FirstLaunchDate;

        mainCanvas.gameObject.SetActive(true);
        paintCanvas.gameObject.SetActive(false);

        // Paint buttons stay visible unless the current graphics API is in badGraphicDeviceTypes.
        var isPaintButtonsEnabled = !badGraphicDeviceTypes.Contains(SystemInfo.graphicsDeviceType);

        foreach (var button in paintButtons)
            button.SetActive(isPaintButtonsEnabled);

        // With showDebugInfo on, updateText lists the graphics device's capabilities; otherwise it
        // is cleared.
        if (showDebugInfo)
        {
            updateText.text = string.Format(@"type: {0}
version: {1}
RenderTextures support: {2}
Multi thread: {3}
Shader level: {4}
Copy textures: {5}
Render target count: {6}
Shadows: {7}
Drawcall instancing: {8}
Graphics device vendor: {9}",
                     SystemInfo.graphicsDeviceType,
                     SystemInfo.graphicsDeviceVersion,
                     SystemInfo.supportsRenderTextures,
                     SystemInfo.graphicsMultiThreaded,
                     SystemInfo.graphicsShaderLevel,
                     SystemInfo.copyTextureSupport,
                     SystemInfo.supportedRenderTargetCount,
                     SystemInfo.supportsShadows,
                     SystemInfo.supportsInstancing,
                     SystemInfo.graphicsDeviceVendor
            );
        }
        else
            updateText.text = string.Empty;
    }

    void OnEnable()
    {
        // Removed again in OnDisable so the static event stops calling into this behaviour once it
        // is disabled or destroyed.
        AdsManager.onRewardWatchFailed += AdsManager_Instance_OnPlayerRewardFail;
    }

    void OnDisable()
    {
        AdsManager.onRewardWatchFailed -= AdsManager_Instance_OnPlayerRewardFail;
    }
    #endregion overrides

    /// <summary>
    /// Spawns each car's garage model at the container's origin and hides it; UpdateCurrentCar
    /// later shows one of them.
    /// </summary>
    private void LoadCars()
    {
        foreach (var it in contentSettings.cars)
        {
            var car = it.InstantiateGarageModel(Vector3.zero, Quaternion.identity, carContainer);
            car.SetActive(false);
        }
    }

    private void AdsManager_Instance_OnPlayerReward()
    {

    }

    private void AdsManager_Instance_OnPlayerRewardFail()
    {
        // A failed reward video starts a connectivity check that decides which dialog explains the
        // failure.
        StartCoroutine(CheckInternetConnection());
    }

    public void OnBtnExit()
    {
        SceneManager.LoadScene(Constants.MENU_SCENE);
    }

    #region Callbacks
    /// <summary>
    /// Same flow as OnColorButtonClick, for wheel colours; the reward callback rebuilds the wheel
    /// buttons.
    /// </summary>
    private void OnWheelColorButtonClick(int index)
    {
        if (dialogTimeRemain.activeSelf)
            dialogTimeRemain.SetActive(false);

        if (dialogNoConnection.activeSelf)
            dialogNoConnection.SetActive(false);

        if (dialogNoVideo.activeSelf)
            dialogNoVideo.SetActive(false);

        var cc = buttons[index].colorEntity;

        tuningController.SetWheelColor(index);

        if (cc.IsAvailable())
        {
            tuningController.Apply();
            UpdateCurrentCar();
        }
        else
        {
            switch (cc.lockType)
            {
                case CarTuningController.LockType.ByAd:
                case CarTuningController.LockType.Timed:
                    tempState = cc;
                    tempButtonIndex = index;
                    videoDialog.image.sprite = cc.sprite;
                    videoDialog.image.color = cc.spriteColor;
                    videoDialog.Show(() =>
                    {
                        cc.MakeAvailable();
                        tuningController.SetWheelColor(index);
                        tuningController.Apply();
                        UpdateColors(PaintType.WHEEL);
                    });
                    break;
                case CarTuningController.LockType.ByDonate:
                    break;
                case CarTuningController.LockType.ByTime:
                    dialogTimeRemain.SetActive(true);
                    UpdateTimeRemainDialog(cc);
                    break;
            }
        }
    }

    private void OnColorButtonClick(int index)
    {
        // Closing every dialog first keeps at most one open after a further click.
        if (dialogTimeRemain.activeSelf)
            dialogTimeRemain.SetActive(false);

        if (dialogNoConnection.activeSelf)
            dialogNoConnection.SetActive(false);

        if (dialogNoVideo.activeSelf)
            dialogNoVideo.SetActive(false);

        var cc = buttons[index].colorEntity;

        // The colour is previewed before the lock check, so a locked colour shows on the car until
        // Apply, OnCloseDialog's Reset or another choice replaces it.
        tuningController.SetCarColor(index);

        if (cc.IsAvailable())
        {
            tuningController.Apply();
            UpdateCurrentCar();
        }
        else
        {
            switch (cc.lockType)
            {
                // Ad- and Timed-locked colours open the video dialog with the colour's swatch; its
                // callback unlocks the colour, applies it and rebuilds the chassis buttons so the
                // lock icon goes away.
                case CarTuningController.LockType.ByAd:
                case CarTuningController.LockType.Timed:
                    tempState = cc;
                    tempButtonIndex = index;
                    videoDialog.image.sprite = cc.sprite;
                    videoDialog.image.color = cc.spriteColor;
                    videoDialog.Show(() =>
                    {
                        cc.MakeAvailable();
                        tuningController.SetCarColor(index);
                        tuningController.Apply();
                        UpdateColors(PaintType.CHASIS);
                    });
                    break;
                // Donate-locked colours get no action here.
                case CarTuningController.LockType.ByDonate:
                    break;
                // Colours unlocked by elapsed time open the remaining-time dialog, filled from
                // this colour.
                case CarTuningController.LockType.ByTime:
                    dialogTimeRemain.SetActive(true);
                    UpdateTimeRemainDialog(cc);
                    break;
            }
        }
    }
    #endregion callbacks

    public void SetToneValue(float value)
    {
        // Skips the call until UpdateCurrentCar has first set tuningController.
        if (tuningController)
            tuningController.SetTone(value);
    }

    #region Dialog callbacks
    public void OnApplyWatchingRewardVideo()
    {
        // Does nothing when no AdsManager instance exists.
        if (AdsManager.Instance)
            AdsManager.Instance.ShowAdsReward();
    }

    public void OnCloseDialog()
    {
        // Drops an unapplied preview, such as a locked colour, then refreshes the shown car's
        // controls.
        tuningController.Reset();
        UpdateCurrentCar();
    }
    #endregion dialog callbacks

    #region Cars operations
    public void Next()
    {
        // The old car is hidden before the index moves; UpdateCurrentCar shows the new one.
        if (currentCar)
            currentCar.SetActive(false);

        currentCarIndex++;
        // Saved before UpdateCurrentCar, which reads it back as currentCarId.
        PlayerInfo.CurrentCar = contentSettings.cars[currentCarIndex].id;
        UpdateCurrentCar();

    }

    public void Previous()
    {
        if (currentCar)
            currentCar.SetActive(false);

        currentCarIndex--;
        PlayerInfo.CurrentCar = contentSettings.cars[currentCarIndex].id;
        UpdateCurrentCar();
    }

    /// <summary>
    /// Rebuilds the car-level controls from the shown car's CarStateHolder; it calls itself after a
    /// purchase or when the unlock countdown ends.
    /// </summary>
    public void UpdateButtons()
    {
        // With 5 cars, index 4 hides Next and index 0 hides Previous.
        btnNext.SetActive(currentCarIndex < (carContainer.childCount - 1));
        btnPrevious.SetActive(currentCarIndex > 0);

        var cs = currentCar.GetComponent<CarStateHolder>();

        // Admins get the normal controls even on a locked car.
        availableCarButtons.SetActive(cs.state.Available || PlayerInfo.IsAdmin);
        lockObject.SetActive(!(cs.state.Available || PlayerInfo.IsAdmin));

        // MONEY shows only the coin buy button, DONATE only the store button, DONATE_MONEY both.
        buyButton.gameObject.SetActive(cs.state.lockType.Equals(LockType.MONEY) || cs.state.lockType.Equals(LockType.DONATE_MONEY));
        lockButton.gameObject.SetActive(cs.state.lockType.Equals(LockType.DONATE) || cs.state.lockType.Equals(LockType.DONATE_MONEY));
        priceText.text = cs.state.cost.ToString();
        purchasePriceText.text = string.Format("${0}", cs.state.purchaseCost);

        // Captured by the buy listener below.
        var money = FindObjectOfType<PlayerMoney>();
               
        if (cs.state.lockType.Equals(LockType.MONEY) ||
            cs.state.lockType.Equals(LockType.DONATE_MONEY))
        {
            // Cleared first because this runs on every car change and would otherwise stack one
            // handler per call.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(() =>
            {
                // Too little money does nothing; otherwise the cost is deducted and the car
                // unlocked, e.g. 1200 coins and cost 1000 leave 200.
                if (money.Money >= cs.state.cost)
                {
                    money.AddMoney(-cs.state.cost);
                    cs.state.Available = true;
                    UpdateButtons();
                }
            });
        }
        

        if (cs.state.lockType.Equals(LockType.DONATE) ||
            cs.state.lockType.Equals(LockType.DONATE_MONEY))
        {
            // The store button is pointed at this car's product before its listener is replaced.
            lockButton.productId = cs.state.productId;

            lockButton.onPurchaseComplete.RemoveAllListeners();
            lockButton.onPurchaseComplete.AddListener(product => {
                cs.state.Available = true;
                // A completed store purchase of a car also turns ads off.
                AdsManager.AdsEnabled = false;
                UpdateButtons();
            });
        }

        // Stops the previous car's unlock timer alone.
        if (carLockTimer != null)
            StopCoroutine(carLockTimer);

        // The countdown runs only for a locked car that unlocks by time regardless of lock type,
        // and not for admins; otherwise its text is emptied.
        if (!cs.state.Available && cs.state.unlockByTimeIgnoreLockType && !PlayerInfo.IsAdmin)
            StartCoroutine(carLockTimer = UpdateTimer(cs));
        else
            carLockTimerText.text = string.Empty;

        // Moves the tone slider to the shown car's current tone.
        toneSlider.value = tuningController.ToneValue;
    }

    /// <summary>
    /// Shows the child at currentCarIndex and refreshes everything that depends on it; purchases
    /// and applied colours also call it to redraw the controls.
    /// </summary>
    private void UpdateCurrentCar()
    {
        currentCar = carContainer && carContainer.childCount >= 0 && currentCarIndex < carContainer.childCount ? carContainer.GetChild(currentCarIndex).gameObject : null;
        currentCar.SetActive(true);

        // Read from PlayerInfo, so callers set PlayerInfo.CurrentCar before calling.
        currentCarId = PlayerInfo.CurrentCar;

        if (currentCar)
        {
            tuningController = currentCar.GetComponent<CarTuningController>();

            if (numberField)
            {
                // Shows the car's stored plate number in the input field.
                numberField.text = tuningController.Number;
            }

            UpdateButtons();

            // Power and top speed come from the car's game model in ContentSettings, not the
            // garage model; the speed is truncated, e.g. 219.8 shows as 219.
            var contentCarState = contentSettings.FindCarById(currentCarId);
            if (contentCarState != null)
            {
                var rccSetting = contentCarState.gameModel.GetComponent<RCC_CarControllerV3>();
                powerText.text = string.Format("{0}", contentCarState.enginePower);
                maxSpeedText.text = string.Format("{0}", (int)rccSetting.maxspeed);
            }


        }
    }

    /// <summary>
    /// Rebinds each colour button to the chassis or wheel colour at its index; buttons past the
    /// colour count are hidden, e.g. 8 buttons and 5 wheel colours leave 3 hidden.
    /// </summary>
    protected void UpdateColors(PaintType paintType)
    {
        for (var i = 0; i < buttons.Length; i++)
        {
            var button = buttons[i];

            if ((paintType == PaintType.CHASIS ? tuningController.colors.Length : tuningController.wheelColors.Length) > i)
            {
                button.gameObject.SetActive(true);

                // A copy of i gives each listener its own index.
                var index = i;
                var state = paintType == PaintType.CHASIS ? tuningController.colors[i] : tuningController.wheelColors[i];

                button.image.sprite = state.sprite;
                button.image.color = state.spriteColor;

                button.button.onClick.RemoveAllListeners();
                button.button.onClick.AddListener(() =>
                {
                    if (paintType == PaintType.CHASIS)
                        OnColorButtonClick(index);
                    else
                        OnWheelColorButtonClick(index);
                });

                // An ad lock whose reward was recorded for this car and index, or any lock for an
                // admin, is cleared on the colour state itself.
                if ((state.lockType == CarTuningController.LockType.ByAd && PlayerInfo.IsRewardRecieved(currentCarId, index)) || PlayerInfo.IsAdmin)
                    state.lockType = CarTuningController.LockType.None;

                button.lockObject.SetActive(!(state.lockType == CarTuningController.LockType.None));
                button.colorEntity = state;
            }
            else
                button.gameObject.SetActive(false);
            
        }

        // Fills the timer texts at once instead of waiting for the UpdateTimers loop.
        UpdateColorButtons();
    }

    /// <summary>
    /// Chooses between colors and wheelColors in UpdateColors and in the click handler it binds.
    /// </summary>
    public enum PaintType
    {
        CHASIS,
        WHEEL
    }

    #endregion cars operations

    public void OnStartChasisPaint()
    {
        // Buttons are rebuilt for chassis colours before the timer loop starts redrawing them.
        UpdateColors(PaintType.CHASIS);
        OnOpenPaintMenu();
    }

    public void OnStartWheelPaint()
    {
        UpdateColors(PaintType.WHEEL);
        OnOpenPaintMenu();
    }

    private void OnOpenPaintMenu()
    {
        // The loop runs until StopAllCoroutines in OnFinishPainting; opening the menu again starts
        // another one.
        StartCoroutine(UpdateTimers());
    }

    public void OnSelectLevelButtonClick()
    {
        SceneLoader.LoadScene(OGScene.SELECT_LEVEL, true, true);
    }

    #region Timers
    /// <summary>
    /// Redraws lock state and timer text for each visible colour button; hidden buttons are skipped
    /// since they hold no colour for this car.
    /// </summary>
    void UpdateColorButtons()
    {
        for (var i = 0; i < buttons.Length; i++)
        {
            var button = buttons[i];

            if (!button.isActiveAndEnabled)
                continue;

            var colorState = button.colorEntity;

            var timeSpan = GetRemainingTime(colorState, i);

            if (colorState.IsAvailable())
            {
                button.SetLocked(false);
                
                // An unlocked Timed colour shows the time left on its unlock as mm:ss: 900,000,000
                // ticks is 1 minute 30 seconds, so 01:30.
                button.timeText.text = button.colorEntity.lockType == CarTuningController.LockType.Timed ? string.Format("{0:00}:{1:00}",
                    timeSpan / TimeSpan.TicksPerMinute,
                    (timeSpan % TimeSpan.TicksPerMinute) / TimeSpan.TicksPerSecond) : string.Empty;
            }
            else
            {
                button.SetLocked(true);
                // A still-locked ByTime colour shows hh:mm:ss until it opens; other lock types
                // show no text.
                button.timeText.text = button.colorEntity.lockType == CarTuningController.LockType.ByTime ? string.Format("{0:00}:{1:00}:{2:00}",
                                       timeSpan / TimeSpan.TicksPerHour,
                                       (timeSpan % TimeSpan.TicksPerHour) / TimeSpan.TicksPerMinute,
                                       (timeSpan % TimeSpan.TicksPerMinute) / TimeSpan.TicksPerSecond) : string.Empty;
            }
        }

        // An open remaining-time dialog is refreshed with the colour it was opened for.
        if (dialogTimeRemain.activeSelf)
            UpdateTimeRemainDialog();
    }

    void UpdateTimeRemainDialog(CarTuningController.ColorState state = null)
    {
        // With no state given, the colour already stored on the dialog is reused; this is how the
        // timer loop refreshes it.
        if (state != null)
            timedDialog.colorState = state;

        var colorState = timedDialog.colorState;

        // No index is passed; the dialog opens only for ByTime colours, whose time does not use
        // it.
        var timeSpan = GetRemainingTime(colorState);

        timedDialog.image.color = colorState.color;

        timedDialog.timeRemainingText.text = string.Format("{0:00}:{1:00}:{2:00}",
                timeSpan / TimeSpan.TicksPerHour,
                (timeSpan % TimeSpan.TicksPerHour) / TimeSpan.TicksPerMinute,
                (timeSpan % TimeSpan.TicksPerMinute) / TimeSpan.TicksPerSecond);
    }

    /// <summary>
    /// Requests a fixed web address: an error opens the no-connection dialog, while success means
    /// the network works and the reward video was unavailable.
    /// </summary>
    IEnumerator CheckInternetConnection()
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
            dialogNoConnection.SetActive(true);
        else
            dialogNoVideo.SetActive(true);
        www.Dispose();
    }

    /// <summary>
    /// Redraws the colour timers about every three frames: at 60 frames per second, Time.deltaTime
    /// * 3 is roughly 0.05 seconds.
    /// </summary>
    IEnumerator UpdateTimers()
    {
        while (true)
        {
            UpdateColorButtons();
            yield return new WaitForSeconds(Time.deltaTime * 3);
        }
    }

    /// <summary>
    /// Counts down the shown car's unlock; once the car is marked available it rebuilds the
    /// controls and ends.
    /// </summary>
    IEnumerator UpdateTimer(CarStateHolder carState)
    {
        while (true)
        {
            if (carState.state.Available && carState.state.unlockByTimeIgnoreLockType)
            {
                UpdateButtons();
                break;
            }

            // Remaining ticks are unlockHours after firstLaunchDate minus now; hours are not
            // wrapped, so 25 hours 3 minutes 7 seconds reads 25:03:07.
            var remTimeTicks = (long)(TimeSpan.TicksPerHour * carState.state.unlockHours) + firstLaunchDate - DateTime.UtcNow.Ticks;

            carLockTimerText.text = string.Format("Time to unlock\n{0}:{1:00}:{2:00}",
                remTimeTicks / TimeSpan.TicksPerHour,
                (remTimeTicks % TimeSpan.TicksPerHour) / TimeSpan.TicksPerMinute,
                (remTimeTicks % TimeSpan.TicksPerMinute) / TimeSpan.TicksPerSecond);

            yield return new WaitForSeconds(Time.deltaTime * 3);
        }
    }

    /// <summary>
    /// Clears the lock of the colour button at that position and closes the remaining-time dialog.
    /// </summary>
    public void OpenedTimeColor(int colorNum)
    {
        var button = buttons[colorNum];

        button.SetLocked(false);
        button.colorEntity.lockType = CarTuningController.LockType.None;

        if (dialogTimeRemain.activeSelf)
            dialogTimeRemain.SetActive(false);
    }

    /// <summary>
    /// Ticks left on a colour's lock: ByTime counts lockHours from firstLaunchDate, Timed counts
    /// unlockedMinutes from the last timed reward for this car and index, and null or any other
    /// lock gives 0. The result goes negative once the time has passed.
    /// </summary>
    protected long GetRemainingTime(CarTuningController.ColorState colorState, int index = 0)
    {
        if (colorState == null)
            return 0;

        switch (colorState.lockType)
        {
            case CarTuningController.LockType.ByTime:
                return (long)(TimeSpan.TicksPerHour * colorState.lockHours) + firstLaunchDate - DateTime.UtcNow.Ticks;
            case CarTuningController.LockType.Timed:
                return (long)(TimeSpan.TicksPerMinute * colorState.unlockedMinutes) + PlayerInfo.GetLastTimedRewardTime(currentCarId, index) - DateTime.UtcNow.Ticks;
        }

        return 0;
    }

    #endregion timers

    public void OnCarNumberChanged(string text)
    {
        // Only sets the number; OnCarNumberSaved applies it.
        tuningController.SetNumber(text);
    }

    public void OnCarNumberSaved(string text)
    {
        tuningController.Apply();
    }

    public void OnStartPainting()
    {
        // Hides the main canvas, hands the current car to the painter and refreshes the brush
        // buttons.
        mainCanvas.gameObject.SetActive(false);
        paintCanvas.gameObject.SetActive(true);
        painter.Target = currentCar;
        UpdateBrushButtons();
    }

    /// <summary>
    /// Shows one PaintSettings brush on each BrushButton under the paint canvas, in order; a press
    /// on an unlocked one makes it the painter's brush.
    /// </summary>
    private void UpdateBrushButtons()
    {
        brushButtons = paintCanvas.GetComponentsInChildren<BrushButton>(true);
        var i = 0;

        foreach (var category in PaintSettings.Instance.categories)
        {
            // i carries on across categories, so brushes fill buttons in category order and stop
            // when buttons run out; buttons past the last brush keep their earlier setup.
            for (var j = 0; j < category.brushes.Length && i < brushButtons.Length; j++, i++)
            {
                var button = brushButtons[i];
                var index = j;

                button.image.texture = category.brushes[j];
                button.SetLocked(!category.IsBrushAvailable(j));
                button.button.onClick.RemoveAllListeners();
                button.button.onClick.AddListener(() =>
                {
                    // Checked again on click, so the result follows the brush's state at that
                    // moment even if the lock icon was set earlier.
                    if (category.IsBrushAvailable(index))
                    {
                        painter.category = category;
                        painter.brush = index;
                    }
                });
            }
        }
    }

    public void OnFinishPainting()
    {
        // Reset drops unapplied changes, so OnApplyPainting and OnCleanPainting apply first;
        // StopAllCoroutines ends every coroutine on this behaviour, including UpdateTimers and the
        // car unlock countdown.
        mainCanvas.gameObject.SetActive(true);
        paintCanvas.gameObject.SetActive(false);
        tuningController.Reset();
        painter.Target = null;
        StopAllCoroutines();

    }

    public void OnApplyPainting()
    {
        // Decals are read from the car before Apply stores them.
        tuningController.ReadDecalState();
        tuningController.Apply();
        OnFinishPainting();
    }

    public void OnApplyTuningState()
    {
        tuningController.Apply();
    }

    public void OnCleanPainting()
    {
        tuningController.ClearDecals();
        tuningController.Apply();
        OnFinishPainting();
    }

    public void OnRateButtonClick()
    {
        Application.OpenURL(AdsManager.Instance.MarketUrl);
    }

    #region iap
    public void OnPurchaseComplete(Product product)
    {
        // Matched to a car by the store-specific id; an unknown id changes nothing.
        var carState = contentSettings.FindCarByProductId(product.definition.storeSpecificId);
        if (carState != null)
        {
            carState.Available = true;
            UpdateCurrentCar();
        }
    }

    /// <summary>
    /// Unlocks every car and every chassis colour on each car's garage model; wheel colours are
    /// untouched.
    /// </summary>
    public void OnPurchaseAllCars()
    {
        foreach (var it in contentSettings.cars)
        {
            it.Available = true;
            foreach (var color in it.garageModel.GetComponent<CarTuningController>().colors)
                color.MakeAvailable();
        }

        UpdateCurrentCar();
    }
    #endregion iap
}
