/*
 * An asset holding named groups of sprites: colour variants of a piece, or the frames of an
 * animation state. A group is found by its index or by its name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteCollection : ScriptableObject
{
    [Serializable]
    public class SpriteGroup
    {
        public string name;
        public Sprite[] sprites;
    }

    public List<SpriteGroup> groups = new List<SpriteGroup>();

    public SpriteGroup GetSpriteGroup(int index)
    {
        if (index < 0 || index >= groups.Count)
        {
            Debug.LogError("[SpriteCollection.GetSpriteGroup] No group " + index + " in " + name);
            return null;
        }
        return groups[index];
    }

    public SpriteGroup GetSpriteGroup(string groupName)
    {
        SpriteGroup group = groups.Find(g => g.name == groupName);
        if (group == null)
        {
            Debug.LogError("[SpriteCollection.GetSpriteGroup] No group " + groupName + " in " + name);
        }
        return group;
    }
}
