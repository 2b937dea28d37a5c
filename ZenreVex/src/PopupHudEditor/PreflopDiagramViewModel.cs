/*
 * Edits PreflopDiagramOptions, adding a diagram size to the inherited filter handling. The size is
 * kept as a pair: SizeId, and the Edge looked up from PreflopDiagramAllowedSizes. SetSize,
 * IncrementSizeExecute and DecrementSizeExecute all update both values together, and each one
 * records the chosen id in ConfigPreflopDiagram as the last created size.
 */
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Config;

using static global::Common.Workflow;
namespace ZenreVex.PopupHudEditor
{
    public class PreflopDiagramViewModel : FilterContainerViewModel<PreflopDiagramOptions>
    {
        private readonly UndoRedoManager undoRedoManager;
        private int sizeId;
        private double edge;
        private ICommand incrementSizeCommand;
        private ICommand decrementSizeCommand;

        public PreflopDiagramViewModel(PreflopDiagramOptions model, object parent, UndoRedoManager undoRedoManager) : base(model, undoRedoManager, parent)
        {
            this.undoRedoManager = undoRedoManager;
        }

        public PreflopDiagramViewModel(PreflopDiagramOptions model, UndoRedoManager undoRedoManager) : this(model, null, undoRedoManager)
        {
        }

        public override PreflopDiagramOptions GetModel(PreflopDiagramOptions model)
        {
            // SizeId is written before the base class adds FilterId. Edge is not stored on the
            // model and is always re-derived from SizeId.
            model.SizeId = SizeId;
            return base.GetModel(model);
        }

        public override void SetModel(PreflopDiagramOptions model)
        {
            SizeId = model.SizeId;
            // Edge is looked up from the id rather than persisted, so the two cannot diverge after
            // loading.
            Edge = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(model.SizeId).Edge;
            base.SetModel(model);
        }

        public int SizeId
        {
            get { return sizeId; }
            // Setting SizeId alone does not update Edge; callers that change size set both.
            set
            {
                sizeId = value;
                RaisePropertyChanged("SizeId");
            }
        }

        public double Edge
        {
            get { return edge; }
            set
            {
                edge = value;
                RaisePropertyChanged("Edge");
            }
        }

        /// <summary>
        /// Plain storage: these commands are null unless something assigns them.
        /// </summary>
        public ICommand IncrementSizeCommand
        {
            get { return incrementSizeCommand; }
            set { incrementSizeCommand = value; }
        }

        public ICommand DecrementSizeCommand
        {
            get { return decrementSizeCommand; }
            set { decrementSizeCommand = value; }
        }

        public void SetSize(PreflopDiagramSize size)
        {
            SizeId = size.Id;
            Edge = size.Edge;
            ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
        }

        public void IncrementSizeExecute()
        {
            // Takes the first entry in list order whose Edge exceeds the current one. With edges
            // of, say, 100, 150 and 200 and a current Edge of 150, it picks 200. If no entry is
            // larger, nothing changes.
            foreach (var size in PreflopDiagramAllowedSizes.Sizes)
            {
                if (size.Edge > Edge)
                {
                    SizeId = size.Id;
                    Edge = size.Edge;
                    ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
                    return;
                }
            }
        }

        public void DecrementSizeExecute()
        {
            // Scans from the last entry backwards and takes the first one smaller than the current
            // Edge. With edges 100, 150 and 200 and a current Edge of 150, it picks 100.
            var index = PreflopDiagramAllowedSizes.Sizes.Count - 1;
            while (true)
            {
                // Hitting the start of the list without finding a smaller edge leaves the size
                // unchanged.
                if (index < 0) break;
                var size = PreflopDiagramAllowedSizes.Sizes[index];
                if (size.Edge < Edge)
                {
                    SizeId = size.Id;
                    Edge = size.Edge;
                    ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
                    return;
                }
                index--;
            }
        }
    }
}
