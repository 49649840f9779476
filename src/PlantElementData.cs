using UnityEngine;

/// <summary>
/// Данные о конкретном цветке сада, скриптуемый объект
/// </summary>
[CreateAssetMenu(fileName = "PlantElementData", menuName = "Scriptable Objects/MyGarden/PlantElementData")]
public class PlantElementData : ScriptableObject
{
    /// <summary>
    /// Идентификатор цветка
    /// </summary>
    public string id;
    /// <summary>
    /// Спрайт цветка в спрайтнике
    /// </summary>
    public string spriteName;
    /// <summary>
    /// Название цветка
    /// </summary>
    public string elementName;
    /// <summary>
    /// Id квеста для запуска при покупке цветка
    /// </summary>
    [Tooltip("Quest Id - quest that will be activated when player buy this element")]
    public string questToStartId;
    public int pourCount;
    public int pourStep;
    public int timeBetweenWatering;
    public int reward;
}
