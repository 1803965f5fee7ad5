/*
 * Keeps the car's fuel between 0 and 100, saved in PlayerPrefs under "gasoline", draining it each
 * frame while spending is on and refilling it at a gas station. The fuel bar, its colour and the
 * out-of-fuel help come from a GuiController3 found in Awake. At zero the engine is killed and
 * spending stops; Refuel restarts both.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Gasoline : MonoBehaviour
{

    [Range(0, 100)]
    public float gasoline = 100.0f;
    [Range(0, 50)]
    public float threshold;

    public float speedOfUse = 0.05f;
    private bool spend = true;

    private Transform indicator;
    private UnityEngine.UI.Image level;

    public Color normalLevelColor;
    public Color lowLevelColor;

    private GameObject helpWhenFuelEnded;

    float time;

    void Awake()
    {
        gasoline = PlayerPrefs.GetFloat("gasoline", 100.0f);
        guiCtrl = FindObjectOfType<GuiController3>();
        if (guiCtrl)
        {
            indicator = guiCtrl.gasIndicator;
            level = guiCtrl.gasLevel;
            helpWhenFuelEnded = guiCtrl.helpWhenFuelEnded;
        }
    }
    // Use this for initialization
    IEnumerator Start()
    {
        // Waits one frame before setting the bar's colour and pulse tween.
        yield return null;
        // Below the threshold the bar takes the low colour and its tween plays; an empty tank also
        // ends the fuel at once.
        if (gasoline < threshold)
        {
            if (gasoline <= 0) FuelEnded();
            lowerThanThreshold = true;
            level.color = lowLevelColor;
            level.rectTransform.DOPlay();
        }
        else
        {
            lowerThanThreshold = false;
            level.color = normalLevelColor;
            level.rectTransform.DOPause();
        }
    }

    void OnEnable()
    {
        gasoline = PlayerPrefs.GetFloat("gasoline", 100.0f);
    }

    void OnDisable()
    {
        PlayerPrefs.SetFloat("gasoline", gasoline);
    }

    bool lowerThanThreshold;

    // Update is called once per frame
    void Update()
    {
        if (spend)
        {
            // speedOfUse is fuel per second: at 0.05 a full tank lasts 2000 seconds.
            gasoline -= Time.deltaTime * speedOfUse;
            lowerThanThreshold = gasoline < threshold;

            if (lowerThanThreshold && gasoline <= 0)
            {
                FuelEnded();
            }
        }

        if (refueling)
        {
            // Refuels at 5 per second, clamped so it reaches exactly 100; a full tank then ends
            // refuelling and hides the found gas station's parent for 30 seconds.
            gasoline += Time.deltaTime * 5;
            gasoline = Mathf.Clamp(gasoline, 0, 100);
            if (gasoline == 100)
            {
                Refueling = false;
                gasStationPlace = FindObjectOfType<GasStationPlace>().transform.parent.gameObject;
                gasStationPlace.SetActive(false);
                timeToEnableGasStationPlace = 30;
            }
        }

        if (timeToEnableGasStationPlace > 0)
        {
            timeToEnableGasStationPlace -= Time.deltaTime;
            if (timeToEnableGasStationPlace <= 0 && gasStationPlace)
            {
                gasStationPlace.SetActive(true);
            }
        }
    }

    private bool refueling;
    private float timeToEnableGasStationPlace;
    private GameObject gasStationPlace;

    private GuiController3 guiCtrl;

    Vector3 indicatorTransformlocalScale;

    void OnGUI()
    {
        indicatorTransformlocalScale = indicator.localScale;
        // The bar's x scale is the fuel fraction, e.g. 25 gives 0.25.
        indicatorTransformlocalScale.x = gasoline / 100f;
        indicator.localScale = indicatorTransformlocalScale;
        if (spend)
        {
            level.color = lowerThanThreshold ? lowLevelColor : normalLevelColor;
        }
    }

    public void BuyGasoline()
    {
        gasoline = 100.0f;
        Refuel();
    }

    public void FuelReward()
    {
        // Adds 20 fuel, capped at 100: 90 becomes 100.
        gasoline += 20;
        gasoline = Mathf.Clamp(gasoline, 0, 100);
        Refuel();
    }

    /// <summary>
    /// Setting false restarts spending and the engine and saves the level.
    /// </summary>
    public bool Refueling { set { refueling = value; if (!refueling) Refuel(); } }

    public void SpendGasoline(bool _spend)
    {
        spend = _spend;
    }

    void FuelEnded()
    {
        SpendGasoline(false);
        gasoline = 0;
        PlayerPrefs.SetFloat("gasoline", gasoline);

        GetComponent<RCC_CarControllerV3>().KillEngine();
        helpWhenFuelEnded.SetActive(true);
        level.rectTransform.DOPause();
    }

    void Refuel()
    {
        SpendGasoline(true);
        PlayerPrefs.SetFloat("gasoline", gasoline);

        GetComponent<RCC_CarControllerV3>().StartEngine();
        helpWhenFuelEnded.SetActive(false);
    }
}
