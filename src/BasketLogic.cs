/*
 * BasketPart is a Block that passes nearby matches to its FruitsBasket and breaks only when
 * crushed with force. BigBasket holds the parts of one basket and, on its first Destroy call,
 * force-crushes its first four parts and removes the basket image.
 */
using System;
using UnityEngine;
using Match3Engine;

public class BasketPart : Block
{
    FruitsBasket _basket;

    public void Initialize(FruitsBasket basket)
    {
        Initialize();
        _basket = basket;
    }
    public void MatchNear(SessionAssistant.Solution solution)
    {
        _basket.AddFruits(solution);
    }
    public override void TryCrush(bool force = false)
    {
        if (force)
            base.TryCrush(force);
    }
}
public class BigBasket
{
    public int id;
    public int maxFrutis;
    public int fruitsCount;
    public GameObject basketImage;
    public BasketPart[] parts;
    public int x;
    public int y;
    bool _destroying;

    public void Destroy()
    {
        if (_destroying)
            return;
        _destroying = true;
        for (int i = 0; i < 4; i++)
        {
            parts[i].TryCrush(true);
        }
        UnityEngine.Object.Destroy(basketImage);
    }
}
