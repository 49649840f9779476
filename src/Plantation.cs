/*
 * Building that holds its plants and a growth state, and, each frame while enabled, has its
 * controller advance the timer for its plant element.
 */
using UnityEngine;

public class Plantation : BuildingGameObject
{
    public enum PlantationGrowingState
    {
        None,
        Start,
        Growing,
        Finishing
    }


    public string id;

    public Plant[] plants;

    public PlantationGrowingState GrowingState = PlantationGrowingState.None;

    public PlantElement plantElement;
    public Transform cameraAttach;
    public Transform fueLight;
    public Transform iconAnchor;

    public PlantationController plCont;

    /// <summary>
    /// Set only through EnableUpdate and false by default, so no timer runs until it is turned on.
    /// </summary>
    private bool _canUpdatePlant;

    void Update()
    {
        if (_canUpdatePlant)
        {
            plCont.UpdateTimer(plantElement);
        }
    }

    public void EnableUpdate(bool status)
    {
        _canUpdatePlant = status;
    }
}
