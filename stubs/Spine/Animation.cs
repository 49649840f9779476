// Stand-in for the Spine runtime's Animation (Spine, Esoteric Software; not served by any registry): a named animation and its length in seconds.
namespace Spine
{
    public class Animation
    {
        public float duration;

        internal Animation(string name, float duration)
        {
            Name = name;
            this.duration = duration;
        }

        public string Name { get; private set; }
    }
}
