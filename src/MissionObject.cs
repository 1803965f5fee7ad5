using UnityEngine;

/// <summary>
/// Объект, привязанный к задачам
/// </summary>
public class MissionObject : MonoBehaviour
{
    /// <summary>
    /// Перечисление типов миссионных объектов
    /// </summary>
    public enum MissionObjectType
    {
        /// <summary>
        /// Shown only while the owning mission runs.
        /// </summary>
        ENABLE_OWNED,   // включить миссионный объект при активной задаче
        /// <summary>
        /// Shown only while the owning mission is available and idle.
        /// </summary>
        DISABLE_OWNED,  // выключить миссионный объект при активной задаче
    }

    /// <summary>
    /// Задание миссионного объекта
    /// </summary>
    public Mission owner;
    /// <summary>
    /// Тип задания
    /// </summary>
    public MissionObjectType type;
}
