// Stand-in for UnityEngine's Social (Unity engine, not served by any registry): holds the active social platform, the local one unless another is set.
namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            get { return _active ?? (_active = new Local()); }
            set { _active = value; }
        }
    }
}
