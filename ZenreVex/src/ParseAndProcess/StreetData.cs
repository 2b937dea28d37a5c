using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class StreetData
    {
        public static StreetData FromParsedData(StreetParsedData data)
        {
            return new StreetData
            {
                Street = data.Street,
                BoardCards = data.Cards,
                Actions = data.Actions.Select(x => ActionInHand.FromParsedData(x, data.Street)).ToList()
            };
        }

        public Streets Street { get; set; }
        /// <summary>
        /// The cards this street adds to the board: three on the flop, one on turn and river.
        /// </summary>
        public List<Card> BoardCards { get; set; }
        public Card BoardStreetCard => BoardCards?.LastOrDefault();
        public List<ActionInHand> Actions { get; set; } = new List<ActionInHand>();
        public double InitialPot { get; set; }
        public double InitialPotInBB { get; set; }
        public ActionTypes LastActionType { get; set; }
        public int PlayersCount { get; set; }
        public bool ContainsAllinAction { get; set; }
        public bool ActionCapped { get; set; }

        public IEnumerable<string> GetPlayersOnStreet() => Actions.Select(x => x.Nickname).Distinct();

        public override string ToString() => Street + " " + Actions.Count;
    }
}
