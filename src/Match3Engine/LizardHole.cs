/*
 * A piece fixed to a slot that stays registered in the field cache while it exists. Its Initialize
 * does nothing, and GetChip returns whatever chip is in its slot.
 */
using UnityEngine;

namespace Match3Engine
{
	public class LizardHole : Immovable
	{
	    public int firstColor = -1;
		public bool plus;
		public int color;
		public bool random;
	    
        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }
        
        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }
        
	    public override void Initialize()
	    {
	    }
	    
		public Chip GetChip()
		{
			return slot.GetChip();
		}
	}
}
