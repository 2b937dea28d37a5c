/*
 * Represents a playing card as an integer rank and a suit, plus text abbreviations that only the
 * class itself can set. Three TryParse overloads turn two characters, rank first and suit second,
 * into a card: one returns null on failure, the other two return false and a null out value.
 * Equality looks at rank and suit only.
 */
namespace ZenreVex.Poker
{
    using System;

    using global::Common;

    public partial class Card : IEquatable<Card>
    {
        private int rank;

        private Suits suit;

        private string abbreviation;

        private string rankAbbreviation;

        public int Rank
        {
            get
            {
                return this.rank;
            }

            private set
            {
                this.rank = value;
            }
        }

        public Suits Suit
        {
            get
            {
                return this.suit;
            }

            private set
            {
                this.suit = value;
            }
        }

        public string Abbreviation
        {
            get
            {
                return this.abbreviation;
            }

            private set
            {
                this.abbreviation = value;
            }
        }

        public string RankAbbreviation
        {
            get
            {
                return this.rankAbbreviation;
            }

            private set
            {
                this.rankAbbreviation = value;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the string is not exactly two characters or
        /// either character fails its check, so callers such as PocketCards.TryParse can simply
        /// test for null.
        /// </summary>
        public static Card TryParse(string str)
        {
            if (str.Length == 2)
            {
                if (str[1].IsCardSuit() && str[0].IsCardRank())
                {
                    return new Card(str);
                }
            }

            return null;
        }

        public bool Equals(Card other)
        {
            // Two cards with the same rank and suit are equal even if their abbreviation strings
            // differ.
            return this.Rank == other.Rank && this.Suit == other.Suit;
        }

        public override string ToString()
        {
            return this.Abbreviation;
        }

        public static bool TryParse(char firstChar, char secondChar, out Card card)
        {
            int rank = firstChar.ToCardRank();
            // A rank of 0 from ToCardRank is taken to mean the character is not a rank, so no suit
            // check is attempted.
            if (rank == 0)
            {
                card = null;
                return false;
            }

            var suit = secondChar.ToCardSuitOrNull();
            if (!suit.HasValue)
            {
                card = null;
                return false;
            }

            card = new Card(rank, suit.Value, firstChar, secondChar);
            return true;
        }

        public static bool TryParse(string str, out Card card)
        {
            // Only these exact characters pass, so case matters: "Ah" parses while "ah" and "AH"
            // fail.
            const string suits = "shdc";
            const string ranks = "AKQJT98765432";

            if (str.Length == 2)
            {
                if (ranks.Contains(str[0].ToString()) && suits.Contains(str[1].ToString()))
                {
                    card = new Card(str);
                    return true;
                }
            }

            card = null;
            return false;
        }
    }
}
