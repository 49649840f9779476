using System;

// Places where a rewarded ad can be offered. AdUnit keeps the places it serves as flags
// (LocationFlags), and AdsHistory saves a place by its number.
[Flags]
public enum AdLocation
{
    Default = 1,
    NoLives = 2,
    LostOneLife = 4,
    Journal = 8
}
