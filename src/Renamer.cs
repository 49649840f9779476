/*
 * Editor context-menu tool that renames every Transform under this object, inactive ones included,
 * to a prefix plus a running number.
 */
using UnityEngine;

public class Renamer : MonoBehaviour {
    public string objName = "Mud_";
    Transform[] objects;
    string parentName;

    [ContextMenu("Rename")]
    void Rename()
    {
        parentName = gameObject.name;
        objects = gameObject.GetComponentsInChildren<Transform>(true);
        // Starting at -1 accounts for this object's own Transform coming first in the array, so
        // children are numbered from 0; the root's name is then restored.
        int i = -1;
        foreach (Transform obj in objects)
        {
            obj.name = objName + i;
            i++;
        }
        gameObject.name = parentName;
    }
}
