/*
 * While enabled, emits single particles at scripted positions and colors in timed steps, looping
 * over the step list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ParticleSequence : MonoBehaviour
{
    public ParticleSystem particleSystem;

    public List<SequencePart> sequence = new List<SequencePart>();

    private Sequence tweenerSequence;

    [Serializable]
    public class SequencePart
    {
        public float delay;
        public List<EmitParams> emitParams;
    }

    [Serializable]
    public class EmitParams
    {
        private ParticleSystem.EmitParams param;

        public Vector3 position;
        public Color color;

        /// <summary>
        /// Writes position and color into the held EmitParams and returns a copy; the other
        /// EmitParams fields keep their defaults.
        /// </summary>
        public ParticleSystem.EmitParams Get()
        {
            param.position = this.position;
            param.startColor = color;
            return param;
        }
    }

    private void OnEnable()
    {
        // Enabling starts from the first step, and disabling stops the coroutine, so re-enabling
        // starts over.
        StartCoroutine(Emit());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator Emit()
    {
        int index = 0;

        // An empty sequence ends the coroutine immediately.
        while (index < sequence.Count)
        {
            // Each step waits its delay, then emits one particle for each EmitParams entry.
            yield return new WaitForSeconds(sequence[index].delay);
            for (int i = 0; i < sequence[index].emitParams.Count; i++)
            {
                particleSystem.Emit(sequence[index].emitParams[i].Get(), 1);
            }

            index++;

            // Wraps back to the first step, so the loop continues until the component is disabled.
            if (index >= sequence.Count)
                index = 0;
        }
    }
}
