/*
 * A settings asset listing roulette items, looked up by list index or by asset name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// ReSharper disable once CheckNamespace
[CreateAssetMenu(fileName = "RouletteItemsCollection", menuName = "Scriptable Objects/Roulette Items Collection")]
public class RouletteItemsCollection : ScriptableObject
{
	[SerializeField]
	private List<RouletteItem> _items;
	
	private Dictionary<string, RouletteItem> _dict;

	public RouletteItem GetItemByIndex(int index)
	{
		return _items[index];
	}

	public RouletteItem GetItemById(string id)
	{
		// The name lookup is built on first use and never rebuilt, so later list changes are not
		// seen. Duplicate names make ToDictionary throw, and an unknown id throws
		// KeyNotFoundException.
		if(_dict == null)
		{
			_dict = _items.ToDictionary(x => x.name);
		}
		return _dict[id];
	}
}
