/*
 * Builds processed copies of a hand cut back to an earlier point. Each method rebuilds a hand from
 * hand.HH, strips street data or actions from it, then runs Process with the passed IRegHelper or,
 * when that is null, the one fetched once from Common.Workflow.
 */
using ZenreVex.Database;
using ZenreVex.Poker;
using System.Linq;
using Common;

namespace ZenreVex.ParseAndProcess;

public class HandHelper
{
    private static readonly IRegHelper regHelper;

    /// <summary>
    /// lastActionIndex indexing starts at 0.
    /// "Begin hand": -1,
    /// "Deal": 0,
    /// "First to Act", 1
    ///  and so on
    /// </summary>
    public static Hand GetPartialHandProcessed(Hand hand, int lastActionIndex, Streets lastStreet, IRegHelper iRegHelper = null)
    {
        var hand2 = Hand.FromHandHistoryUnprocessed(hand.HH, null, true);

        // A value of -1 drops every street, while values below -1 match neither branch and leave
        // the rebuilt hand whole.
        if (lastActionIndex == -1)
        {
            hand2.RemoveAllStreetDatas();
        }
        else if (lastActionIndex >= 0)
        {
            hand2.RemoveAllStreetDatasUntil(lastStreet);
            // lastActionIndex counts over all actions of the rebuilt hand, and ElementAt throws
            // when it is past the end.
            hand2.RemoveActionUntil(hand2.GetAllActions().ElementAt(lastActionIndex));
        }

        hand2.Process(iRegHelper ?? regHelper);
        return hand2;
    }

    public static Hand GetPartialHandAfterDeal(Hand hand, Streets lastStreet, IRegHelper iRegHelper = null)
    {
        var hand2 = Hand.FromHandHistoryUnprocessed(hand.HH, null, true);

        hand2.RemoveAllStreetDatasUntil(lastStreet);

        var street = hand2.GetStreetData(lastStreet);
        // Emptying the actions of lastStreet keeps that street's data but with nothing acted on it
        // yet.
        street.Actions.Clear();

        hand2.Process(iRegHelper ?? regHelper);
        return hand2;
    }

    public static Hand GetHandInInitialStateProcessed(Hand hand, IRegHelper iRegHelper = null)
    {
        var hand2 = Hand.FromHandHistoryUnprocessed(hand.HH, null, true);

        hand2.RemoveAllStreetDatas();
        hand2.IsPartial = true;
        hand2.IsInInitialState = true;

        hand2.Process(iRegHelper ?? regHelper);
        return hand2;
    }

    static HandHelper()
    {
        regHelper = global::Common.Workflow.Get<IRegHelper>();
    }
}
