/*
 * Declares an empty public class with no fields or methods.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using Point = System.Windows.Point;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableSelectionController
    {
    }
}
