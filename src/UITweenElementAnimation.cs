/*
 * Restarts DOTween animations by id on a set of target objects. Awake gathers every
 * DOTweenAnimation component on the targets, so IsAnimationPlaying can report whether any of them
 * with the given id has a tween playing. Components added to the targets after Awake are not
 * tracked.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class UITweenElementAnimation : MonoBehaviour
{
    public string animName;
    public GameObject[] goTargets;
    private List<DOTweenAnimation> _tweenAnimations = new List<DOTweenAnimation>();

    private void Awake()
    {
        ForEachTarget(x => { _tweenAnimations.AddRange(x.GetComponents<DOTweenAnimation>()); });
    }
    
    public void PlayAnimation(string animName)
    {
        ForEachTarget(x => { DOTween.Restart(x, animName, true); });
    }

    public bool IsAnimationPlaying(string animName)
    {
        return _tweenAnimations.Any(x => animName.Equals(x.id) && x.tween.IsPlaying());
    }

    private void ForEachTarget(System.Action<GameObject> action)
    {
        for (int i = 0; i < goTargets.Length; i++)
        {
            action.Invoke(goTargets[i]);
        }
    }
}
