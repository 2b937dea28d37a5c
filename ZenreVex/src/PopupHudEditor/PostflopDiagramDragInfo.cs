/*
 * Carries a postflop diagram being dragged onto the stats table, with its size in columns and rows
 * and the cell it would land in. Protobuf serializes the fields by member number, and OnDragOver
 * keeps DropColumn and DropRow in step with the cell under the pointer.
 */
using System;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    [Serializable, ProtoContract]
    public class PostflopDiagramDragInfo : IDependsOnDropTarget
    {
        [ProtoMember(1)]
        public PostflopDiagramCellContent Diagram;

        [ProtoMember(2)]
        public int Columns;

        [ProtoMember(3)]
        public int Rows;

        [ProtoMember(4)]
        public int DropColumn;

        [ProtoMember(5)]
        public int DropRow;

        public override string ToString()
        {
            return $"Into [{DropColumn},{DropRow}] Width={Columns} Height={Rows}";
        }

        public void OnDragOver(FrameworkElement dropTarget)
        {
            // The target is used as is when it is bound to a cell view model; otherwise its
            // nearest ancestor with such a DataContext is used. When neither exists, the earlier
            // drop position is kept.
            var element = dropTarget.DataContext is StatsTableCellViewModel ? dropTarget : dropTarget.FindParentWithDataContext<StatsTableCellViewModel>();

            if (element != null)
            {
                var cell = element.DataContext.Cast<StatsTableCellViewModel>();
                DropRow = cell.Row;
                DropColumn = cell.Column;
            }
        }

    }
}
