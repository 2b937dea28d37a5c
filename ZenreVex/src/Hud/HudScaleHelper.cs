/*
 * Computes HUD scale as the table client width divided by a base width of 792, e.g. a width of
 * 1188 gives a ratio of 1.5.
 */
using System.Windows;
using Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Hud;

public static class HudScaleHelper
{
    static HudScaleHelper()
    {
        BaseTableSize = new Size(792, 546);
    }

    public static double GetScaleRatio(double tableClientWidth)
    {
        return tableClientWidth/BaseTableSize.Width;
    }

    /// <summary>
    /// This is a public writable field, so a change affects every later ratio.
    /// </summary>
    public static Size BaseTableSize; 
}
