/*
 * Models a two-card starting hand, stored with the higher-ranked card first. It can be parsed from
 * a four-character string through Card.TryParse or built from cards, and the list constructor
 * passes through Init, which orders the cards and derives every other field. The hand can then be
 * matched against strings, classified as pair or suited, and mapped to a cell of a 13 by 13
 * preflop grid.
 */
namespace ZenreVex.Poker
{
    using System;
    using System.Collections.Generic;

    public partial class PocketCards : IEquatable<string>
    {
        /// <summary>
        /// Rank-only form: two rank abbreviations, then "s" for suited or "o" for offsuit, with no
        /// suffix for a pair.
        /// </summary>
        private string abbreviationAJo;

        /// <summary>
        /// Exact form: the high card's abbreviation followed by the low card's.
        /// </summary>
        private string abbreviationAhJs;

        private Card highCard;

        private Card lowCard;

        private List<Card> listCards;

        public string AbbreviationAJo
        {
            get
            {
                return this.abbreviationAJo;
            }

            private set
            {
                this.abbreviationAJo = value;
            }
        }

        public string AbbreviationAhJs
        {
            get
            {
                return this.abbreviationAhJs;
            }

            private set
            {
                this.abbreviationAhJs = value;
            }
        }

        public Card HighCard
        {
            get
            {
                return this.highCard;
            }

            private set
            {
                this.highCard = value;
            }
        }

        public Card LowCard
        {
            get
            {
                return this.lowCard;
            }

            private set
            {
                this.lowCard = value;
            }
        }

        public List<Card> ListCards
        {
            get
            {
                return this.listCards;
            }

            private set
            {
                this.listCards = value;
            }
        }

        /// <summary>
        /// Splits the four characters into two halves, e.g. "AhJs" into "Ah" and "Js"; any other
        /// length or an unparsable half yields null.
        /// </summary>
        public static PocketCards TryParse(string abbreviationAhJs)
        {
            if (abbreviationAhJs.Length == 4)
            {
                var card1 = Card.TryParse(abbreviationAhJs.Substring(0, 2));
                var card2 = Card.TryParse(abbreviationAhJs.Substring(2, 2));

                if (card1 != null && card2 != null)
                {
                    return new PocketCards(new[] { card1, card2 });
                }
            }

            return null;
        }

        /// <summary>
        /// <strong>listCards должен содержать полную информацию о картах</strong>
        /// </summary>
        public PocketCards(List<Card> listCards)
        {
            if (listCards == null) throw new ArgumentException("listCards is null");
            // Exactly two cards are required, checked before elements 0 and 1 are read.
            if (listCards.Count != 2)
            {
                throw new ArgumentException(string.Format("Invalid amount of cards in listCards. Expected 2 but was \"{0}\"", listCards.Count));
            }

            this.Init(listCards[0], listCards[1]);
        }

        /// <summary>
        /// A null card makes this return null instead of throwing, but any count other than two,
        /// including an empty call, still reaches the constructor and throws.
        /// </summary>
        public static PocketCards FromCards(params Card[] cards)
        {
            var list = new List<Card>();

            foreach (var card in cards)
            {
                if (card == null)
                {
                    return null;
                }

                list.Add(card);
            }

            return new PocketCards(list);
        }

        private void Init(Card a, Card b)
        {
            // The two comparisons are complementary, so on equal ranks a becomes HighCard and b
            // becomes LowCard rather than one card filling both.
            this.HighCard = a.Rank >= b.Rank ? a : b;
            this.LowCard = a.Rank < b.Rank ? a : b;

            this.AbbreviationAhJs = this.HighCard.Abbreviation + this.LowCard.Abbreviation;

            if (this.HighCard.Rank == this.LowCard.Rank)
            {
                this.AbbreviationAJo = this.HighCard.RankAbbreviation + this.LowCard.RankAbbreviation;
            }
            else if (this.HighCard.Suit == this.LowCard.Suit)
            {
                this.AbbreviationAJo = this.HighCard.RankAbbreviation + this.LowCard.RankAbbreviation + "s";
            }
            else
            {
                this.AbbreviationAJo = this.HighCard.RankAbbreviation + this.LowCard.RankAbbreviation + "o";
            }

            this.ListCards = new List<Card> { this.HighCard, this.LowCard };
        }

        public bool IsSuit()
        {
            return this.HighCard.Suit == this.LowCard.Suit;
        }

        public bool IsPair()
        {
            return this.HighCard.Rank == this.LowCard.Rank;
        }

        /// <summary>
        /// Возвращает упорядоченный номер клетки в диапазоне
        /// </summary>
        public int GetPreflopCellNmb()
        {
            // Cells number row times 13 plus column, with rank 14 at index 0 down to rank 2 at 12,
            // so results run from 0 to 168. Pairs sit on the diagonal: rank 12 gives i = 2 and
            // cell 28. Suited hands take the row from the high card and land right of the
            // diagonal: ranks 14 and 11 give 3. Offsuit hands swap row and column and land left of
            // it: the same ranks give 39.
            if (this.IsPair())
            {
                var i = 14 - this.HighCard.Rank;
                return 13 * i + i;
            }
            else if (this.IsSuit())
            {
                return 13 * (14 - this.HighCard.Rank) + (14 - this.LowCard.Rank);
            }
            else
            {
                return 13 * (14 - this.LowCard.Rank) + (14 - this.HighCard.Rank); //off suited
            }
        }

        public bool Equals(string other)
        {
            // Accepts either card order, so both "AhJs" and "JsAh" match this hand.
            return this.AbbreviationAhJs == other || this.LowCard.Abbreviation + this.HighCard.Abbreviation == other;
        }

        public override string ToString()
        {
            return this.AbbreviationAhJs;
        }
    }
}
