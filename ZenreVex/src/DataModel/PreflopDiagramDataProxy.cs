using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A preflop chart's hand ids by chart cell, raised hands apart from called ones.
    /// </summary>
    public class PreflopDiagramDataProxy
    {
        public Dictionary<byte, List<int>> CallHands = new Dictionary<byte, List<int>>();
        public Dictionary<byte, List<int>> RaiseHands = new Dictionary<byte, List<int>>();

        public void AddHand(bool isRaised, byte cellNmb, int handId)
        {
            var hands = isRaised ? RaiseHands : CallHands;
            if (!hands.TryGetValue(cellNmb, out var list))
                hands.Add(cellNmb, list = new List<int>());
            list.Add(handId);
        }

        /// <summary>
        /// An empty list for a cell without hands.
        /// </summary>
        public List<int> GetHands(bool isRaised, byte cellNmb) =>
            (isRaised ? RaiseHands : CallHands).TryGetValue(cellNmb, out var list) ? list : new List<int>();
    }
}
