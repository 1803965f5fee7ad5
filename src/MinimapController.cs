using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс отображения миникарты на HUD
/// </summary>
public class MinimapController : MonoBehaviour
{

    /// <summary>
    /// Тип карты.
    /// Динамическая карта - фиксированная стрелочка в центре, передвигаеться карта
    /// Статическая карта - фиксированная карта, стрелочка передвигаеться (отображает текущую позицию игрока)
    /// </summary>
    public enum MapType
    {
        STATIC_MAP,
        DYNAMIC_MAP
    }

    public Transform target;
    [Space]
    public MapType mapType;
    [Space]
    /// <summary>
    /// Rect миникарты
    /// </summary>
    public RectTransform minimapRect;
    /// <summary>
    /// Rect позиции игрока
    /// </summary>
    public RectTransform positionRect;

    /// <summary>
    /// Смещение итогового поворота игрока
    /// </summary>
    [Header("Player position")]
    public Vector3 rotationOffset = Vector3.zero;

    [Header("Map")]
    /// <summary>
    /// Смещение итоговой позиции игрока
    /// </summary>
    public Vector3 positionOffset = Vector3.zero;

    [Range(0.0001f, 10f)]
    /// <summary>
    /// Коэфициент масштабирования карты
    /// </summary>
    public float scaleFactor = 0.261f;

    [Header("Editor")]
    public bool drawPath;
    public MinimapPathGraphic pathGraphic;    

    /// <summary>
    /// Ставим в уатановки, что бы соблюдалось соотношение сторон карты
    /// </summary>
    private void Start()
    {
        Image minimapImage = minimapRect.GetComponent<Image>();

        if (minimapImage)
        {
            minimapImage.preserveAspect = true;
        }
    }

    /// <summary>
    /// Вычисления по последующему перемещению элементов миникарты
    /// </summary>
    private void OnGUI()
    {
        if (target && minimapRect)
        {
            // смещение позиции игрока
            Vector3 totalOffset = positionOffset + target.position * scaleFactor;
            // инвертирование координат
            {
                // World Z is forward but the UI plane uses Y, so Y and Z are swapped to put
                // forward movement on the map's vertical axis.
                float temp = totalOffset.y;
                totalOffset.y = totalOffset.z;
                totalOffset.z = temp;
            }

            switch (mapType)
            {
                // In the dynamic map the map image moves against the player under a fixed arrow, so
                // only the arrow's rotation follows the player.
                case MapType.DYNAMIC_MAP:
                    minimapRect.localPosition = -totalOffset;
                    // The yaw is negated because UI Z rotation runs counter-clockwise while world
                    // yaw runs clockwise seen from above.
                    positionRect.localEulerAngles = new Vector3(0, 0, -(target.rotation.eulerAngles + rotationOffset).y);
                    break;
                // In the static map the map stays put and the arrow is moved to the player's
                // mapped position.
                case MapType.STATIC_MAP:
                    positionRect.localPosition = totalOffset;
                    positionRect.localEulerAngles = new Vector3(0, 0, -(target.rotation.eulerAngles + rotationOffset).y);
                    break;
                default:
                    break;
            }

            // The path point uses the same swapped, scaled offset as the arrow so both stay in one
            // coordinate space.
            if (drawPath && pathGraphic != null)
            {
                pathGraphic.DrawPoint(totalOffset );
            }
        }
    }
}
