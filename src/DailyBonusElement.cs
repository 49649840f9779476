/*
 * Plain data for one bonus cell, keyed by dayId in UIDailyBonusContainer.
 */
using UnityEngine;

public class DailyBonusElement
{
    public int dayId;

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
