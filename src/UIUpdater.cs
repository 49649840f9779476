/*
 * Runs a supplied action every frame between StartUpdater and StopUpdater by toggling the
 * component's enabled flag, which gates Unity's Update.
 */
using System;
using UnityEngine;

public class UIUpdater : MonoBehaviour
{
    private Action _updateAction;
    
    public void StartUpdater(Action updateAction)
    {
        _updateAction = updateAction;
        enabled = true;
    }
    
    public void StopUpdater()
    {
        enabled = false;
        _updateAction = null;
    }

    private void Update()
    {
        _updateAction?.Invoke();
    }
}
