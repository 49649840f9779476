/*
 * Serializable data for bubble text: a list of entries, each pairing a string key with a float
 * duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public struct BubbleStruct
    {
        public List<BubbleStructContent> bubbleTexts;
    }

    [Serializable]
    public struct BubbleStructContent
    {
        public string key;
        public float duration;
    }
}
