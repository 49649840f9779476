/*
 * Shows and hides GameObjects tied to animation names. Start hides every listed object, and
 * CallEvent calls SetActiveGameObject as animator states are entered and left.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationObjectsActivator : MonoBehaviour {

    [System.Serializable]
    public struct AnimationObjectData
    {
        public string animName;
        public GameObject gObject;
    }

    public List<AnimationObjectData> animObjects;

    public bool OnlyOneObjActive = true;

	public void Start () {
        foreach (AnimationObjectData animObj in animObjects)
        {
            if (animObj.gObject == null) continue;

            animObj.gObject.SetActive( false );
        }
    }


    public void SetActiveGameObject( string animName, bool isActive )
    {
        foreach (AnimationObjectData animObj in animObjects)
        {
            if (animObj.gObject == null) continue;

            // With OnlyOneObjActive, every entry is switched off before its name is compared. So
            // activating one name leaves only the entries with that name on, and deactivating a
            // name leaves all of them off.
            if(OnlyOneObjActive) animObj.gObject.SetActive( false );

            if (animObj.animName.Equals( animName )) animObj.gObject.SetActive( isActive );
        }
    }
}
