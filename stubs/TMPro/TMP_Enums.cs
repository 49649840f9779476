// Stand-in for TextMeshPro's TMPro.TextAlignmentOptions and TMPro.FontStyles (TextMeshPro package, not served
// by any registry), with TextMeshPro's numeric values (horizontal flag | vertical flag; style bit flags).
using System;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Left = 513,
        Center = 514,
        Right = 516,
    }

    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
    }
}
