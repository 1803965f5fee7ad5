using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Body and wheel colours, tone, plate number and decals of one car model. Changes are a preview
/// until Apply keeps them (in prefs per car when saveInPrefs); Reset shows the kept state again.
/// A state string is "body|wheel|tone|decals|number", decals being "category,brush,x,y" joined by
/// ';' (indexes -1 and an empty number: the model's own paint and plates).
/// </summary>
public class CarTuningController : MonoBehaviour
{
    private const string STATE_TAG_FORMAT = "tuning_state_{0}";

    public enum LockType { None, ByAd, Timed, ByDonate, ByTime }

    [Serializable]
    public class ColorState
    {
        public LockType lockType;
        public Sprite sprite;
        public Color spriteColor = Color.white;
        public Color color = Color.white;
        public Material material;
        public float lockHours;
        public float unlockedMinutes;

        /// <summary>
        /// Prefs keys of the unlock: the car id and the index in its list (body and wheel colours
        /// share them, as the garage reads them), filled whenever the controller's lists are read.
        /// </summary>
        [NonSerialized] public string prefsId;
        [NonSerialized] public int index;

        /// <summary>
        /// ByAd, ByDonate: once made available. Timed: for unlockedMinutes after its reward. ByTime:
        /// lockHours after the first launch, or once made available.
        /// </summary>
        public bool IsAvailable()
        {
            switch (lockType)
            {
                case LockType.None:
                    return true;
                case LockType.Timed:
                    return DateTime.UtcNow.Ticks < PlayerInfo.GetLastTimedRewardTime(prefsId, index) + (long)(TimeSpan.TicksPerMinute * unlockedMinutes);
                case LockType.ByTime:
                    if (DateTime.UtcNow.Ticks >= PlayerInfo.FirstLaunchDate + (long)(TimeSpan.TicksPerHour * lockHours))
                        return true;
                    break;
            }

            return PlayerInfo.IsRewardRecieved(prefsId, index);
        }

        public void MakeAvailable()
        {
            if (lockType == LockType.Timed)
                PlayerInfo.SetLastRewardTime(prefsId, index, DateTime.UtcNow.Ticks);
            else
                PlayerInfo.SetRewardRecieved(prefsId, index);
        }
    }

    /// <summary>
    /// One brush stamp: the brush and where on the screen it was pressed (0..1).
    /// </summary>
    [Serializable]
    public class Decal
    {
        public string category;
        public int brush;
        public Vector2 position;
    }

    /// <summary>
    /// The id of this model's car in ContentSettings: keys its kept state and colour unlocks.
    /// </summary>
    public string carId;
    public bool saveInPrefs = true;

    [SerializeField] private ColorState[] colorStates = new ColorState[0];
    [SerializeField] private ColorState[] wheelColorStates = new ColorState[0];

    [Space]
    public CarPainterV2[] bodyPainters = new CarPainterV2[0];
    public CarPainter[] wheelPainters = new CarPainter[0];
    public CarNumberController numberController;

    /// <summary>
    /// Stamps painted on the car; ReadDecalState takes them into the state.
    /// </summary>
    [NonSerialized] public List<Decal> decals = new List<Decal>();

    private int carColor = -1;
    private int wheelColor = -1;
    private float tone = 1;
    private string number = string.Empty;
    private List<Decal> decalState = new List<Decal>();
    private string keptState = string.Empty;

    /// <summary>
    /// The model's own paint (each painted material with a copy of its first look) and plate texts,
    /// kept when the controller wakes.
    /// </summary>
    private readonly List<KeyValuePair<Material, Material>> ownBody = new List<KeyValuePair<Material, Material>>();
    private readonly List<KeyValuePair<Material, Material>> ownWheels = new List<KeyValuePair<Material, Material>>();
    private string[] ownPlates = new string[0];

    public ColorState[] colors
    {
        get { return Keyed(colorStates, carId); }
        set { colorStates = value; }
    }

    public ColorState[] wheelColors
    {
        get { return Keyed(wheelColorStates, carId); }
        set { wheelColorStates = value; }
    }

    /// <summary>
    /// 1 shows the body colour as it is, lower values darken it.
    /// </summary>
    public float ToneValue
    {
        get { return tone; }
    }

    public string Number
    {
        get { return number; }
    }

    void Awake()
    {
        // Painters gather their renderers only in OnEnable, so the body's are looked up here.
        foreach (var painter in bodyPainters)
            foreach (var r in painter.GetComponentsInChildren<CarPainterRenderer>())
                if (r.painter == painter && r.paintMaterial)
                    Keep(ownBody, r.paintMaterial);

        foreach (var painter in wheelPainters)
            foreach (var r in painter.renderers)
                Keep(ownWheels, r.materials[painter.materialIndex]);

        if (numberController)
            ownPlates = Array.ConvertAll(numberController.carNumbers, n => n.numberText ? n.numberText.text : string.Empty);

        if (saveInPrefs)
            keptState = PlayerPrefs.GetString(string.Format(STATE_TAG_FORMAT, carId), string.Empty);

        Read(keptState);
    }

    /// <summary>
    /// Painters gather their renderers in OnEnable, so the state is shown once all are enabled.
    /// </summary>
    void Start()
    {
        Show();
    }

    public static string TuningStateOf(ContentSettings.CarState car)
    {
        return PlayerPrefs.GetString(string.Format(STATE_TAG_FORMAT, car.id), string.Empty);
    }

    public void SetCarColor(int index)
    {
        carColor = index;
        Show();
    }

    public void SetWheelColor(int index)
    {
        wheelColor = index;
        Show();
    }

    public void SetTone(float value)
    {
        tone = value;
        Show();
    }

    public void SetNumber(string value)
    {
        number = value;
        Show();
    }

    public void Apply()
    {
        keptState = State();

        if (saveInPrefs)
            PlayerPrefs.SetString(string.Format(STATE_TAG_FORMAT, carId), keptState);
    }

    public void Reset()
    {
        Read(keptState);
        Show();
    }

    public void ReadDecalState()
    {
        decalState = new List<Decal>(decals);
    }

    public void ClearDecals()
    {
        decals.Clear();
        decalState.Clear();
    }

    /// <summary>
    /// Shows and keeps a state string, e.g. another player's.
    /// </summary>
    public void ApplyTuningState(string state)
    {
        Read(state);
        Show();
        Apply();
    }

    private ColorState[] Keyed(ColorState[] states, string prefsId)
    {
        for (var i = 0; i < states.Length; i++)
        {
            states[i].prefsId = prefsId;
            states[i].index = i;
        }

        return states;
    }

    private static void Keep(List<KeyValuePair<Material, Material>> own, Material material)
    {
        own.Add(new KeyValuePair<Material, Material>(material, new Material(material)));
    }

    private static void Restore(List<KeyValuePair<Material, Material>> own)
    {
        foreach (var it in own)
            it.Key.CopyPropertiesFromMaterial(it.Value);
    }

    /// <summary>
    /// Shows the state on the car; where it holds no colour or number, the model's own look.
    /// </summary>
    private void Show()
    {
        if (carColor >= 0 && carColor < colorStates.Length)
        {
            var c = colorStates[carColor];
            var toned = new Color(c.color.r * tone, c.color.g * tone, c.color.b * tone, c.color.a);

            foreach (var painter in bodyPainters)
            {
                if (c.material)
                    painter.SetColor(c);
                painter.SetColor(toned);
            }
        }
        else
            Restore(ownBody);

        if (wheelColor >= 0 && wheelColor < wheelColorStates.Length)
        {
            var c = wheelColorStates[wheelColor];

            foreach (var painter in wheelPainters)
            {
                if (c.material)
                    painter.SetColor(c);
                else
                    painter.SetColor(c.color);
            }
        }
        else
            Restore(ownWheels);

        if (!numberController)
            return;

        if (number.Length > 0)
            numberController.SetNumber(number);
        else
            for (var i = 0; i < ownPlates.Length; i++)
                numberController.carNumbers[i].SetText(ownPlates[i]);
    }

    private string State()
    {
        var parts = new List<string>();

        foreach (var d in decalState)
            parts.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2:0.###},{3:0.###}", d.category, d.brush, d.position.x, d.position.y));

        return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2:0.###}|{3}|{4}",
            carColor, wheelColor, tone, string.Join(";", parts.ToArray()), number);
    }

    /// <summary>
    /// An empty string gives the model's own look.
    /// </summary>
    private void Read(string state)
    {
        carColor = wheelColor = -1;
        tone = 1;
        number = string.Empty;
        decalState = new List<Decal>();

        var parts = state.Split(new[] { '|' }, 5);

        if (parts.Length == 5)
        {
            carColor = int.Parse(parts[0]);
            wheelColor = int.Parse(parts[1]);
            tone = float.Parse(parts[2], CultureInfo.InvariantCulture);
            number = parts[4];

            foreach (var it in parts[3].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var f = it.Split(',');

                decalState.Add(new Decal
                {
                    category = f[0],
                    brush = int.Parse(f[1]),
                    position = new Vector2(float.Parse(f[2], CultureInfo.InvariantCulture), float.Parse(f[3], CultureInfo.InvariantCulture))
                });
            }
        }

        decals = new List<Decal>(decalState);
    }
}
