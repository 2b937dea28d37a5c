using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>A chip denomination of a replayer profile.</summary>
    public class ReplayerChip
    {
        public double Value;
        public string Color;
    }

    public static class ChipHelper
    {
        /// <summary>Breaks an amount into chips, largest denomination first (12.5 with 10/1/0.5 → 10,1,1,0.5).</summary>
        public static List<ReplayerChip> GetChips(double amount, List<ReplayerChip> chips)
        {
            List<ReplayerChip> result = new List<ReplayerChip>();
            foreach (ReplayerChip chip in chips.OrderByDescending(x => x.Value))
                while (amount >= chip.Value - 0.000001)
                {
                    result.Add(chip);
                    amount -= chip.Value;
                }
            return result;
        }

        /// <summary>One heap per denomination split at maxChipsInHeap; at most maxHeaps heaps, largest first.</summary>
        public static List<List<ReplayerChip>> GetChipHeaps(List<ReplayerChip> chips, int maxHeaps, int maxChipsInHeap)
        {
            List<List<ReplayerChip>> heaps = new List<List<ReplayerChip>>();
            foreach (IGrouping<double, ReplayerChip> group in chips.GroupBy(x => x.Value).OrderByDescending(x => x.Key))
                for (int i = 0; i < group.Count(); i += maxChipsInHeap)
                    heaps.Add(group.Skip(i).Take(maxChipsInHeap).ToList());
            return heaps.Take(maxHeaps).ToList();
        }
    }

    /// <summary>Draws chip heaps side by side, each heap growing upwards from the bottom.</summary>
    public class ChipsView : FrameworkElement
    {
        public static readonly DependencyProperty ChipsProperty = DependencyProperty.Register(nameof(Chips), typeof(List<List<ReplayerChip>>), typeof(ChipsView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ChipWidthProperty = DependencyProperty.Register(nameof(ChipWidth), typeof(double), typeof(ChipsView),
            new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public List<List<ReplayerChip>> Chips { get => (List<List<ReplayerChip>>)GetValue(ChipsProperty); set => SetValue(ChipsProperty, value); }

        public double ChipWidth { get => (double)GetValue(ChipWidthProperty); set => SetValue(ChipWidthProperty, value); }

        private double ChipHeight => ChipWidth / 5;

        protected override Size MeasureOverride(Size availableSize)
        {
            if (Chips == null || Chips.Count == 0)
                return new Size();
            return new Size(Chips.Count * ChipWidth, ChipWidth * 0.6 + Chips.Max(x => x.Count) * ChipHeight);
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (Chips == null)
                return;
            double bottom = DesiredSize.Height - ChipWidth * 0.3;
            for (int h = 0; h < Chips.Count; h++)
                for (int c = 0; c < Chips[h].Count; c++)
                    dc.DrawEllipse((Chips[h][c].Color ?? "Gray").ToBrush(), new Pen(Brushes.Black, 0.5),
                        new Point(h * ChipWidth + ChipWidth / 2, bottom - c * ChipHeight), ChipWidth / 2, ChipWidth * 0.3);
        }
    }
}

namespace ZenreVex.Replayer.Chips
{
    /// <summary>Card face colour: a hidden card shows its back.</summary>
    public class ReplayerCardBackgroundConverter : System.Windows.Data.IValueConverter
    {
        public static readonly ReplayerCardBackgroundConverter Instance = new ReplayerCardBackgroundConverter();

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            value is true ? Brushes.SteelBlue : Brushes.White;

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new System.NotSupportedException();
    }
}
