/*
 * Tracks resource amounts per GameResourceType in a private serialized list; an absent entry
 * counts as zero, AddResources creates one on demand and UseResource drops it at zero.
 */
using System.Collections.Generic;
using System.Linq;
using GameDevWare.Serialization;
using UnityEngine;

[TypeSerializer(typeof(ExtendedSaveItemSerializer<GameResourcesBlock>))]
public class GameResourcesBlock
{    
    [ExtendedDataMember("l")]
    List<GameResource> _list = new List<GameResource>();

    public void AddResources(GameResourceType id, int amount)
    {
        GameResource r = _list.FirstOrDefault((x) => { return id == x.Id; });

        if (r == null)
        {
            r = new GameResource(id);
            _list.Add(r);
        }
        
        r.Amount += amount;
    }

    public int GetResourceAmmount(GameResourceType id)
    {
        GameResource r = _list.FirstOrDefault((x) => { return id == x.Id; });

        return r == null ? 0 : r.Amount;
    }


    public bool UseResource(GameResourceType id, int amount)
    {
        bool ret = false;
        GameResource r = _list.FirstOrDefault((x) => { return id == x.Id; });
        // Spends only when the full amount is held: with 5 held, using 5 removes the entry and
        // returns true, while using 6 changes nothing and returns false.
        if (r != null && r.Amount >= amount)
        {
            r.Amount -= amount;
            if (r.Amount == 0)
                _list.Remove(r);
            ret = true;
        }
        return ret;
    }
}
