/*
 * Builds the mass-clone dialog from a list of filter ids. One view model is the data context of
 * the OK/Cancel window, its Content backs the inner view, and the dialog service returns the
 * result.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Properties = ZenreVex.Properties;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogService : IMassCloneDialogService
    {
        public MassCloneDialogResult ShowDialog(List<int> filters)
        {
            var viewModel = new MassCloneDialogWindowViewModel(filters, new MassCloneDialogResult());

            return new DialogService().ShowDialog(viewModel, new OkCancelDialogView{
                DataContext = viewModel,
                Content = new MassCloneDialogView{
                    DataContext = viewModel.Content
                },
                MaxHeight = 780
            });
        }
    }
}
