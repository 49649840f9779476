/*
 * One cell of a conveyor loop. FieldAssistant links the cells of each TransportId into a ring
 * (Prev/Next) and marks the first one Main; Initialize then turns each cell to face the next one.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Transporter : MonoBehaviour
    {
        public int TransportId;
        public Slot slot;
        public Transporter Prev;
        public Transporter Next;
        public bool Main;

        public void Initialize()
        {
            if (slot == null || Next == null || Next.slot == null)
                return;
            Vector3 dir = Next.slot.transform.position - slot.transform.position;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
    }
}
