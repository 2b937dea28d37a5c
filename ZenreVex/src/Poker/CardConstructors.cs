namespace ZenreVex.Poker
{
    using System;
    using System.Collections.Generic;

    public partial class Card
    {
        /// <summary>
        /// Two characters, rank then suit, e.g. "Ah"; anything else throws.
        /// </summary>
        public Card(string abbreviation)
            : this(abbreviation[0].ToCardRank(), abbreviation[1].ToSuits(), abbreviation[0], abbreviation[1])
        {
            if (abbreviation.Length != 2 || this.Rank == 0)
                throw new ArgumentException(string.Format("Can't read card from \"{0}\"", abbreviation));
        }

        public Card(int rank, Suits suit, char rankChar, char suitChar)
        {
            this.Rank = rank;
            this.Suit = suit;
            this.RankAbbreviation = rankChar.ToString();
            this.Abbreviation = this.RankAbbreviation + suitChar;
        }

        public override bool Equals(object obj) => obj is Card card && this.Equals(card);

        public override int GetHashCode() => this.Rank * 4 + (int)this.Suit;

        public static bool operator ==(Card a, Card b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.Equals(b));

        public static bool operator !=(Card a, Card b) => !(a == b);
    }

    public partial class PocketCards
    {
        public PocketCards(Card a, Card b)
            : this(new List<Card> { a, b })
        {
        }

        public PocketCards(Card[] cards)
            : this(new List<Card>(cards))
        {
        }

        /// <summary>
        /// Takes exact cards ("AhKd") or a range cell ("AKs", "AKo", "AA"), for which suits are picked to match.
        /// </summary>
        public PocketCards(string cards)
            : this(cards.Length == 4 ? cards.GetCards() : FromCellAbbreviation(cards))
        {
        }

        private static List<Card> FromCellAbbreviation(string cell)
        {
            var suited = cell.Length == 3 && cell[2] == 's';
            return new List<Card> { new Card(cell[0] + "h"), new Card(cell[1] + (suited ? "h" : "d")) };
        }
    }
}
