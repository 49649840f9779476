/*
 * Refreshes each configured chest element with the roulette that its id resolves to, and finds
 * elements by roulette id.
 */
using System.Linq;
using UnityEngine;

public class UISecretChestTab : MonoBehaviour
{
    [SerializeField] private UISecretChestElement[] _elements;
    
    public void UpdateTab()
    {
        for (int i = 0; i < _elements.Length; i++)
        {
            var roulette = MonoSingleton<GameController>.Instance.Roulette.GetRouletteById(_elements[i].GetRouletteId());
            _elements[i].SetData(roulette);
        }
    }

    public UISecretChestElement GetElementById(string id)
    {
        // Returns null when no element matches; id must not be null because Equals is called on
        // it.
        return _elements.FirstOrDefault(x => id.Equals(x.GetRouletteId()));
    }
}
