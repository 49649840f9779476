/*
 * Starts a particle system after a delay, then optionally calls back once the system's main
 * duration has passed after that delay.
 */
using System;
using UnityEngine;

public class BuildingPSEmitter : IBuildingAnimation
{
    private ParticleSystem _ps;
    private float _delay;
    private Action<ParticleSystem> _callback;

    public BuildingPSEmitter(ParticleSystem ps, float delay, Action<ParticleSystem> particleCallback = null)
    {
        _ps = ps;
        _delay = delay;
        _callback = particleCallback;
    }

    #region IBuildingAnimation implementation

    public void Play()
    {
        // A null system makes Play a no-op, and the callback is skipped too.
        if (_ps == null)
        {
            return;
        }

        InvokeHelper.Invoke(() =>
        {
            _ps.Play();
        }, _delay);

        if (_callback != null)
        {
            // The callback time is read at Play time. For example, a delay of 0.5 with a duration
            // of 2 fires at 2.5 seconds.
            InvokeHelper.Invoke(() =>
            {
                _callback(_ps);
            }, _delay + _ps.main.duration);
        }
    }

    /// <summary>
    /// Kill has an empty body, so nothing scheduled by Play is cancelled here.
    /// </summary>
    public void Kill()
    { }

    #endregion
}
