using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex
{
    /// <summary>
    /// Pairs an opponent hit case with the action in the hand that hit it.
    /// </summary>
    public class CheckFilterResult
    {
        public HitCaseOpp HitCaseOpp;
        public ActionInHand HitedAction;
    }
}
