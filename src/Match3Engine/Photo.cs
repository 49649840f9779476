/*
 * A picture laid out under a group of slots and drawn by a SpriteGridMesh, whose CellMap marks
 * which grid cells are covered. SetRect and SetOffset have to run before Initialize, because
 * Initialize places each slot in grid coordinates relative to the stored minimum point plus the
 * offset. It then builds the mesh, moves the photo to the centre of its slots, parents it to the
 * first slot and lines the mesh up with that slot. Crush explodes every covered slot and clears
 * its entries in the field's photo map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Photo : MonoBehaviour
    {
        public string PhotoId;

        public SpriteGridMesh SpriteGrid;

        public List<Slot> Slots;

        int _offsetX;
        int _offsetY;
        Point _minSlotPoint;

        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize()
        {
            var width = SpriteGrid.CellMap.GetLength(0);
            var height = SpriteGrid.CellMap.GetLength(1);
            foreach (var slot in Slots)
            {
                // For example, slot (5,3) with minimum (4,2) and offset (1,0) gives grid cell
                // (2,1).
                var x = slot.x - _minSlotPoint.X + _offsetX;
                var y = slot.y - _minSlotPoint.Y + _offsetY;
                
                // A cell that falls outside the grid is not marked, only logged.
                if(width > x && height > y) SpriteGrid.CellMap[x, y] = true;
                else AppUtils.LogToUnityServerWithLevel(string.Format("[Photo.Initialize] Out of range! cell:{0}x{1} map:{2}x{3}", x, y, width, height));
            }
                
            SpriteGrid.CreateMesh();
           
         
            var pivotSlot = Slots[0];
            // The first slot is the pivot, so Slots must not be empty; the mesh offset is measured
            // from that slot's grid cell.
            var offsetInUnits = SpriteGrid.GetOffsetInUnits(pivotSlot.x - _minSlotPoint.X + _offsetX, pivotSlot.y - _minSlotPoint.Y + _offsetY);
            var offset = pivotSlot.transform.position + new Vector3(offsetInUnits.x, offsetInUnits.y, 0);

            var center = Vector3.zero;
            foreach (var slot in Slots)
            {
                center += slot.transform.position;
            }
            // The photo itself sits at the average of its slot positions, while the mesh is placed
            // separately at the pivot offset.
            center /= Slots.Count;

            transform.position = center;
            transform.SetParent(pivotSlot.transform);
            SpriteGrid.transform.position = offset;
        }

        public void SetOffset(int x, int y)
        {
            _offsetX = x;
            _offsetY = y;
        }

        public void SetSprite(Sprite sprite)
        {
            SpriteGrid.SetSprite(sprite);
        }

        public void SetRect(Point min, Point max)
        {
            // Only the minimum point is stored; each slot's grid position is measured from it.
            _minSlotPoint = min;
        }

        public void Crush(bool destroy = false)
        {
            var fieldPhoto = FieldAssistant.main.field.photo;
            // If an exception happens partway through, the remaining slots are neither exploded
            // nor cleared; the handler logs any slot that lies outside the field's photo map.
            try
            {
                foreach (var slot in Slots)
                {
                    slot.ProcessExplode();
                    fieldPhoto[slot.x, slot.y] = 0;
                }
            }
            catch (Exception e)
            {
                var width = fieldPhoto.GetLength(0);
                var height = fieldPhoto.GetLength(1);
                foreach (var slot in Slots)
                {
                    if (slot.x >= width || slot.y >= height)
                    {
                        AppUtils.LogToUnityServerWithLevel(string.Format("[Photo.Crush] Out of field slot: {0}x{1} fieldSize:{2}x{3}",slot.x, slot.y, width, height));
                    }
                }

                if(ResourceManager.GetGeneralSettings().DebugMode) Debug.Log(e);
            }

            // The photo object is destroyed only when destroy is set; otherwise the object stays
            // and only the map entries are cleared.
            if (destroy)
                Destroy(gameObject);
        }
    }
}
