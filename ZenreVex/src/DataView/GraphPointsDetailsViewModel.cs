using System.Collections.Generic;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Values of every graph line at the highlighted point, shown next to the mouse.
    /// </summary>
    public class GraphPointsDetailsViewModel
    {
        public List<GraphPointDetailViewModel> Details { get; }

        public GraphPointsDetailsViewModel(List<GraphPointDetailViewModel> details)
        {
            Details = details;
        }
    }

    public class GraphPointDetailViewModel
    {
        public string Brush { get; set; }
        public string GraphName { get; set; }
        public string Value { get; set; }
    }
}
