// Stand-in for the Spine runtime's Skeleton, Bone and Slot (Spine, Esoteric Software; not served by any registry): the posable instance of a SkeletonData; nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        public ExposedList<Slot> slots = new ExposedList<Slot>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
            Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
            foreach (BoneData boneData in data.bones)
            {
                // Bones are matched to slots by name, so of two bones sharing a name only the last
                // is reachable; Spine links each slot to its own bone.
                bones[boneData.Name ?? string.Empty] = new Bone(boneData);
            }
            foreach (SlotData slotData in data.slots)
            {
                Bone bone;
                bones.TryGetValue(slotData.BoneName ?? string.Empty, out bone);
                slots.Add(new Slot(slotData, bone));
            }
        }

        public SkeletonData Data { get; private set; }
    }

    public class Bone
    {
        public float scaleX;
        internal float scaleY;

        internal Bone(BoneData data)
        {
            scaleX = data.ScaleX;
            scaleY = data.ScaleY;
        }

        public float ScaleX
        {
            get { return scaleX; }
            set { scaleX = value; }
        }

        public float ScaleY
        {
            get { return scaleY; }
            set { scaleY = value; }
        }
    }

    public class Slot
    {
        internal float r, g, b, a;

        internal Slot(SlotData data, Bone bone)
        {
            Data = data;
            Bone = bone;
            r = data.Color[0];
            g = data.Color[1];
            b = data.Color[2];
            a = data.Color[3];
        }

        public SlotData Data { get; private set; }
        public Bone Bone { get; private set; }
    }
}
