using System;

// Where the ad units come from: the game server (ServerAdsSettings) or an asset in the build (LocalAdsSettings).
public interface IAdsSettings
{
    void LoadAdUnits(Action<LoadAdUnitsResult> callback);
}
