/*
 * Plain data holder for a level id, currency and booster arrays, and a friends count.
 */
using UnityEngine;

public class UserBalance
{
    private const int MAX_CURRENCY_INDEX = 4;

    public int levelId;
    public int[] currencies;
    public int[] boosters;
    public int friendsAmount;

    public UserBalance(SavesData savesData)
    {
    }
}
