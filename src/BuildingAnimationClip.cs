/*
 * On a building click, plays one randomly chosen clip from a serialized list through the required
 * Animation component.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class BuildingAnimationClip : BuildingAnimation
{
    #region LocalData

    [SerializeField]
    private Animation _animation;
    [SerializeField]
    private AnimationClip[] _clipsToPlay;

    #endregion

    #region UnityMethods

    private void Awake()
    {
        // Replaces any serialized reference with the component required on this object.
        _animation = GetComponent<Animation>();
    }

    #endregion

    #region Methods

    public override void AnimateClick()
    {
        if(_clipsToPlay.Length > 0)
        {
            var index = Random.Range(0, _clipsToPlay.Length);
            // Clicks during playback are ignored instead of interrupting the clip; the random
            // index is drawn either way.
            if (_animation.isPlaying == false)
            {
                _animation.clip = _clipsToPlay[index];
                _animation.Play();
            }
        }    
    }

    #endregion
}
