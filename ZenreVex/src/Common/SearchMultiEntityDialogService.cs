/*
 * Opens a modal dialog for picking one MultiEntity of type T, built from a list search view inside
 * an OK/Cancel frame and placed near the mouse by WindowPositionHelper, and returns the result of
 * DialogService.ShowDialog.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common
{
    public class SearchMultiEntityDialogService
    {
        public static T ShowSearchDialog<T>(string watermark) where T : MultiEntity
        {
            var viewModel = new SearchMultiEntityDialogViewModel<T>(watermark, false);
            return new DialogService().ShowDialog<T>(viewModel, new OkCancelDialogView(new SearchInListDialogView()),
                x =>
                {
                    WindowPositionHelper.SetToOpenNearMouseToFitMonitor(x, 0, 0);
                    // The window gets a width of 350, and its height may range from 300 to 700.
                    x.MaxHeight = 700;
                    x.Width = 350;
                    x.MinHeight = 300;
                });
        }

        public static T ShowSearchDialog<T>() where T : MultiEntity
        {
            // The default watermark is the localized SearchDotted text followed by three dots.
            return ShowSearchDialog<T>(ZenreVex.Properties.Common.SearchDotted + "...");
        }

        public static Filter ShowFilterSearchDialog()
        {
            return ShowSearchDialog<Filter>(ZenreVex.Properties.Common.SearchDotted + "...");
        }
    }
}
