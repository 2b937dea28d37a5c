/*
 * This extension builds a StatPageItem's view model by testing its content type: StatsTable and
 * PreflopDiagramOptions each get a dedicated item view model around their own content view model.
 * Anything else gets a plain StatPageItemViewModel whose content view model comes from
 * EditorFactory. The same undo manager and parent are passed to every view model created.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public static class StatPageItemViewModelFactory
    {
        public static StatPageItemViewModel GetViewModel(this StatPageItem statPageItem, UndoRedoManager undoRedoManager, object parent)
        {
            // The type tests are false for null content, so a null Content falls through to
            // EditorFactory.
            if(statPageItem.Content is StatsTable)
            {
                StatsTable statsTable = statPageItem.Content.Cast<StatsTable>();
                
                return new StatsTablePageItemViewModel(statPageItem, new StatsTableViewModel( statsTable, undoRedoManager, null ), undoRedoManager, parent);
            }

            if( statPageItem.Content is PreflopDiagramOptions )
            {
                PreflopDiagramOptions diagramOptions = statPageItem.Content.Cast<PreflopDiagramOptions>();

                return new PreflopDiagramPageItemViewModel( statPageItem, new PreflopDiagramViewModel( diagramOptions, null, undoRedoManager ), undoRedoManager, parent );
            }

            return new StatPageItemViewModel( statPageItem, EditorFactory.GetViewModel( statPageItem.Content, undoRedoManager, parent ), undoRedoManager, parent );
        }
    }
}
