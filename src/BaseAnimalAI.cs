/*
 * Base for animal AIs: carries the data the spawner assigns and raises OnRemoveAnimal when the
 * object is destroyed.
 */
using System;
using UnityEngine;

public class BaseAnimalAI : MonoBehaviour
{
    #region Delegates

    public event Action<BaseAnimalAI> OnRemoveAnimal;

    #endregion
    #region FillFromInspector

    public string animalName;
    public AnimalType animalType;
    public bool isAIRunning;
    
    #endregion
    #region Hidden through inspector

    [HideInInspector] public int currentAnimalWay = 0;
    [HideInInspector] public AnimalData currentData;

    #endregion
    
    #region DelegateInvoke

    protected void OnDestroy()
    {
        OnRemoveAnimal?.Invoke(this);
        // Subscribers are dropped after firing, so each object raises the event once at most.
        OnRemoveAnimal = null;
    }

    #endregion
}
