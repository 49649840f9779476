// Stand-in for the Spine runtime's SkeletonData, SlotData and (internal) BoneData (Spine, Esoteric Software; not served by any registry): the bones, slots and animations read from a Spine JSON export.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Spine
{
    public class SkeletonData
    {
        internal readonly List<BoneData> bones = new List<BoneData>();
        internal readonly List<SlotData> slots = new List<SlotData>();
        internal readonly List<Animation> animations = new List<Animation>();

        /// <summary>
        /// A null name here matches an animation whose name is null, and gives null if there is
        /// none, where the Spine runtime throws ArgumentNullException.
        /// </summary>
        public Animation FindAnimation(string animationName)
        {
            return animations.Find(a => a.Name == animationName);
        }

        // Reads "bones", "slots" and "animations" of a Spine JSON export; an animation lasts until its last keyed "time".
        internal static SkeletonData FromJson(string json)
        {
            SkeletonData data = new SkeletonData();
            JObject root = JObject.Parse(json);
            JArray bones = root["bones"] as JArray;
            if (bones != null)
            {
                foreach (JToken bone in bones)
                {
                    data.bones.Add(new BoneData(
                        (string)bone["name"],
                        bone["scaleX"] != null ? (float)bone["scaleX"] : 1f,
                        bone["scaleY"] != null ? (float)bone["scaleY"] : 1f));
                }
            }
            JArray slots = root["slots"] as JArray;
            if (slots != null)
            {
                foreach (JToken slot in slots)
                {
                    data.slots.Add(new SlotData((string)slot["name"], (string)slot["bone"], ParseColor((string)slot["color"])));
                }
            }
            JObject animations = root["animations"] as JObject;
            if (animations != null)
            {
                foreach (JProperty animation in animations.Properties())
                {
                    data.animations.Add(new Animation(animation.Name, LastTime(animation.Value)));
                }
            }
            return data;
        }

        private static float LastTime(JToken token)
        {
            float last = 0f;
            foreach (JToken time in token.SelectTokens("$..time"))
            {
                if (time.Type == JTokenType.Float || time.Type == JTokenType.Integer)
                {
                    last = Math.Max(last, (float)time);
                }
            }
            return last;
        }

        // Spine writes colors as RRGGBBAA hex; missing means white.
        private static float[] ParseColor(string hex)
        {
            float[] rgba = { 1f, 1f, 1f, 1f };
            if (string.IsNullOrEmpty(hex))
            {
                return rgba;
            }
            // A string shorter than eight digits keeps 1 for the channels it does not reach
            // ("FF0000" gives an alpha of 1), where the Spine runtime rejects a color of the wrong
            // length.
            for (int i = 0; i < 4 && i * 2 + 2 <= hex.Length; i++)
            {
                rgba[i] = int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
            }
            return rgba;
        }
    }

    internal class BoneData
    {
        internal BoneData(string name, float scaleX, float scaleY)
        {
            Name = name;
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        internal string Name { get; private set; }
        internal float ScaleX { get; private set; }
        internal float ScaleY { get; private set; }
    }

    public class SlotData
    {
        internal SlotData(string name, string boneName, float[] color)
        {
            Name = name;
            BoneName = boneName;
            Color = color;
        }

        public string Name { get; private set; }
        internal string BoneName { get; private set; }
        internal float[] Color { get; private set; }
    }
}
