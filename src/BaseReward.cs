/*
 * Base of the reward kinds: it stores an amount and a RewardType and gives default answers that
 * subclasses override (not shareable, receivable everywhere, zero coin value, null analytics
 * name). Two static factories turn configuration into concrete rewards. CreateRewardByType maps a
 * type and amount to coins, booster, lives, keys and similar rewards. CreateRewardByRewardData
 * adds the roulette kinds, which need an item id, and otherwise falls back to CreateRewardByType.
 * UI text and full analytics names are derived from the amount plus the overridable
 * GetUIPrefabName and GetAnalyticsName.
 */
using System;
using System.Xml;
using Assets.Scripts.Source.Core.Rewards.Rewards;
using UnityEngine;

public abstract class BaseReward
{
    protected int _amount;
    protected RewardType _rewardType;

    public abstract void ReceiveReward(bool purchase = false, bool ignoreSave = false);

    /// <summary>
    /// Subclasses that carry an id instead of a quantity use this constructor, so they keep amount
    /// 0 and report RewardType.Coins from GetRewardType unless they set it themselves.
    /// </summary>
    public BaseReward() : this(0, RewardType.Coins)
    {
    }

    public BaseReward(int amount, RewardType rewardType)
    {
        _amount = amount;
        _rewardType = rewardType;
    }

    public override string ToString()
    {
        return "BaseReward";
    }

    public abstract string GetUIPrefabName();

    public int GetAmount()
    {
        return _amount;
    }

    public RewardType GetRewardType()
    {
        return _rewardType;
    }

    public virtual int GetCoinsValue()
    {
        return 0;
    }

    public virtual int GetReceivedCoinsValue()
    {
        return 0;
    }

    public virtual bool IsReceivableFromRoulette()
    {
        return true;
    }

    public virtual void DoPostAction()
    {
        
    }

    /// <summary>
    /// Each booster case pairs its BoosterType with its own RewardType, so GetRewardType stays
    /// specific. Any unlisted type, including roulette types passed here directly, becomes a
    /// CoinsReward with the same amount instead of failing.
    /// </summary>
    public static BaseReward CreateRewardByType(RewardType rewardType, int amount)
    {
        switch (rewardType)
        {
            case RewardType.Coins:
                return new CoinsReward(amount);
            case RewardType.BoosterHammer:
                return new BoosterReward(BoosterType.Hammer, RewardType.BoosterHammer, amount);
            case RewardType.BoosterTwoBombs:
                return new BoosterReward(BoosterType.TwoBombs, RewardType.BoosterTwoBombs, amount);
            case RewardType.BoosterLightning:
                return new BoosterReward(BoosterType.Lightning, RewardType.BoosterLightning, amount);
            case RewardType.BoosterDynamiteAndLightning:
                return new BoosterReward(BoosterType.DynamiteAndLightning, RewardType.BoosterDynamiteAndLightning, amount);
            case RewardType.BoosterSwap:
                return new BoosterReward(BoosterType.Swap, RewardType.BoosterSwap, amount);
            case RewardType.BoosterDepthBomb:
                return new BoosterReward(BoosterType.DepthBomb, RewardType.BoosterDepthBomb, amount);
            case RewardType.BoosterMegaBomb:
                return new BoosterReward(BoosterType.MegaBomb, RewardType.BoosterMegaBomb, amount);
            case RewardType.LivesRefill:
                return new LivesRefillReward(amount);
            case RewardType.OneLiveRefill:
                return new OneLiveRefillReward(amount);
            case RewardType.RandomCoins:
                return new RandomCoinsReward(amount);
            case RewardType.InfiniteLives:
                return new InfiniteLivesReward(amount);
            case RewardType.Keys:
                return new KeysReward(amount);
            case RewardType.Frendies:
                return new FrendiesReward(amount);
            default:
                return new CoinsReward(amount);
        }
    }

    public static BaseReward CreateRewardByRewardData(RewardData rd)
    {
        switch (rd.type)
        {
            // Roulette rewards are built from rd.itemId and ignore rd.amount; every other type
            // goes through CreateRewardByType with rd.amount.
            case RewardType.RouletteSpin:
                return new RouletteSpinReward(rd.itemId);
            case RewardType.RouletteItem:
                return new RouletteItemReward(rd.itemId);
            default:
                return CreateRewardByType(rd.type, rd.amount);
        }
    }

    public virtual string GetUIPrefabNameSpecialOffers()
    {
        return GetUIPrefabName();
    }

    public virtual string GetUIText()
    {
        // The count is shown only above 1: an amount of 3 gives "3", while 1 or 0 give an empty
        // string, so a single item carries no number.
        return _amount > 1 ? _amount.ToString() : string.Empty;
    }

    /// <summary>
    /// By default, extra XML parameters are accepted by returning true without reading the subtree.
    /// </summary>
    public virtual bool ReadAdditionalParamsFromXml(XmlReader subtree)
    {
        return true;
    }

    public virtual bool IsReceivableFromDCh()
    {
        return true;
    }

    public virtual string GetUITextForFriendInvitation()
    {
        return GetUIText();
    }

    public virtual string GetAnalyticsName()
    {
        return null;
    }

    public virtual string GetFullAnalyticsName()
    {
        // A positive amount is appended to the name: a hammer booster with amount 2 gives
        // "booster_hammer_2". With amount 0 only GetAnalyticsName is returned, which stays null
        // for subclasses that do not override it.
        return _amount > 0 ? String.Format("{0}_{1}", GetAnalyticsName(), _amount) : GetAnalyticsName();
    }

    public virtual SocialShareData GetSocialShareData()
    {
        return SocialShareData.NOT_SHAREABLE;
    }
}
