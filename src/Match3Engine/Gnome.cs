/*
 * A board obstacle covering the inclusive rectangle startX..endX by startY..endY. It stays in the
 * field's item cache while alive and reports no chip. On Crush it clears its marks in field.gnomes
 * and explodes every covered slot.
 */
using UnityEngine;
using Match3Engine;

namespace Match3Engine
{
	public class Gnome : ChipBehaviour
	{
		public int startX, startY, endX, endY, id, size;
		public Sprite[] sprites;
		SpriteRenderer sr;

		void Awake()
		{
			sr = GetComponent<SpriteRenderer>();
			FieldAssistant.main.CacheItem(this);
		}

		void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public void Initialize()
		{
			sr.sprite = sprites[size];
		}

		public override Chip GetChip()
		{
			return null;
		}

		public void Crush(bool destroy)
		{
			var field = FieldAssistant.main.field;
			for (int i = startX; i <= endX; i++)
				for (int j = startY; j <= endY; j++)
				{
					field.gnomes[i, j] = 0;
					FieldAssistant.main.GetSlot(i, j).ProcessExplode();
				}

			if (destroy)
				Destroy(gameObject);
		}
	}
}
