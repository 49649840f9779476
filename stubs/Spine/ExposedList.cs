// Stand-in for the Spine runtime's ExposedList (Spine, Esoteric Software; not served by any registry): the list type the skeleton keeps its slots in.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T>
    {
        private readonly List<T> _items = new List<T>();

        internal void Add(T item)
        {
            _items.Add(item);
        }

        public T Find(Predicate<T> match)
        {
            return _items.Find(match);
        }
    }
}
