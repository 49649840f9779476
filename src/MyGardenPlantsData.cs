/*
 * Editor-creatable asset that holds the list of plant entries as a ScriptableObject.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "MyGardenPlantsData", menuName = "Scriptable Objects/MyGarden/PlantsData")]
public class MyGardenPlantsData : ScriptableObject
{
    public List<PlantElementData> plants;
}
