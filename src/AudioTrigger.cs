/*
 * Plays the inherited AudioEmitter UI sound on each pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioTrigger : AudioEmitter, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        PlayUISound();
    }
}
