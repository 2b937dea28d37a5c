/*
 * Records the table windows of zoom hands as auto-imported hands arrive, and answers IsZoomTable
 * from that record. The import handler fills in a missing window handle through IFindTable and
 * stores each valid window once.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud;

public class ZoomTablesProvider
{
    /// <summary>
    /// Only true values are ever stored, because non-zoom hands return before the add.
    /// </summary>
    private Dictionary<nint, bool> table_hwnds_dictionary;
    private IFindTable FindTable;

    public ZoomTablesProvider()
    {
        table_hwnds_dictionary = new Dictionary<nint, bool>();
        FindTable = Workflow.Get<IFindTable>();
        Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(ImportHandler_OnHandImported, true);
    }


    void ImportHandler_OnHandImported(Hand hand)
    {
        if (!hand.IsZoom)
             return;

        lock (table_hwnds_dictionary)
        {
            // The found handle is written back onto the hand itself, so later readers of the hand
            // see it too.
            if (hand.TableHwnd == System.IntPtr.Zero)
                hand.TableHwnd = FindTable.FindTable(hand);
            // Zero handles, handles already recorded and handles that are no longer windows are
            // skipped, so each window is added at most once.
            if (hand.TableHwnd != System.IntPtr.Zero && !table_hwnds_dictionary.ContainsKey(hand.TableHwnd) && WinApiHelper.IsWindow(hand.TableHwnd))
                table_hwnds_dictionary.Add(hand.TableHwnd, hand.IsZoom);
        }
    }

    public bool? IsZoomTable(System.IntPtr tableHwnd)
    {
        // Uses the same lock as the import handler, so a read never overlaps an add.
        lock (table_hwnds_dictionary)
        {
            if (table_hwnds_dictionary.TryGetValue(tableHwnd, out bool result))
                return result;
        }

        // Null means the window was never recorded, not that it is a non-zoom table, since
        // non-zoom tables are never stored.
        return null;
    }
}
