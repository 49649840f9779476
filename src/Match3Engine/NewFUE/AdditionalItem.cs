/*
 * Base for extra UI objects shown during a tutorial step. CreateItem clones this object under the
 * root of the popup belonging to the tutorial now in progress, as its last sibling, and returns
 * the clone's AdditionalItem. DestroyItem removes the game object it is called on.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class AdditionalItem : MonoBehaviour
    {
        public string key;
        private RectTransform rectTransform;

        /// <summary>
        /// Looks up the RectTransform once and caches it; the lookup runs again whenever the cached
        /// reference tests false.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                if(!rectTransform)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }

        public virtual AdditionalItem CreateItem()
        {
            Transform parent = FUEController.fueInProgress.popup.root;
            Transform additionalTrans = parent.InstantiateClone(transform, parent, Sibling.SetAsLastSibling);
            return additionalTrans.GetComponent<AdditionalItem>();
        }

        public virtual void DestroyItem()
        {
            Destroy(gameObject);
        }
    }
}
