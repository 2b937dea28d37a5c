using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One chip of an applied report filter criterion; ClearValueAction resets that criterion.
    /// </summary>
    public class ReportFilterCellViewModel
    {
        public string Text { get; }

        public Action<ReportFilter> ClearValueAction { get; }

        public ReportFilterCellViewModel(string text, Action<ReportFilter> clearValueAction)
        {
            Text = text;
            ClearValueAction = clearValueAction;
        }

        public override string ToString() => Text;
    }
}
