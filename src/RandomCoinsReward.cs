/*
 * A reward that gives a random number of coins between bounds read from XML attributes. It
 * remembers the last roll so the coin total can be reported afterwards.
 */
using System;
using System.Xml;
using UnityEngine;

public class RandomCoinsReward : BaseReward
{
    private int _minCoins;
    private int _maxCoins;
    private int _lastCoinsReceived;

    public RandomCoinsReward(int amount) : base(amount, RewardType.RandomCoins) {}

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override string ToString()
    {
        return "RandomCoinsReward";
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        // Unity's integer Random.Range excludes its max, so the +1 makes both ends inclusive:
        // mincoins 10 and maxcoins 20 give 10 to 20.
        var amount = UnityEngine.Random.Range(_minCoins, _maxCoins+1);
        GameController.Instance.AddCoins(amount, false,false);
        _lastCoinsReceived = amount;
    }

    public override bool ReadAdditionalParamsFromXml(XmlReader subtree)
    {
        // Convert.ToInt32 turns a missing attribute (null) into 0.
        _minCoins = Convert.ToInt32(subtree.GetAttribute("mincoins"));
        _maxCoins = Convert.ToInt32(subtree.GetAttribute("maxcoins"));
        return base.ReadAdditionalParamsFromXml(subtree);
    }

    public override int GetReceivedCoinsValue()
    {
        // Returns 0 until ReceiveReward has run, so callers should read it after receiving.
        return _lastCoinsReceived;
    }
}
