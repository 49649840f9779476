using System;

// Adjust's part of AnalyticsSettings (the asset's "_adjust" block). The per-platform switch and
// app token are in AnalyticsSettings.PlatformSettings; nothing reads more from this block.
[Serializable]
public class AdjustAnalyticsSettings
{
}
