/*
 * Describes a kind of tournament as a value: room, format, stakes, currency and game flags, read
 * from a TournamentInfo. ToString turns it into a short label such as a price, the MTT or STT tag,
 * game tags and the table size. CompareTo gives a fixed order, so a sorted list puts tournaments
 * of the same kind next to each other.
 */
using Common;
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public struct TournamentType : IComparable<TournamentType>
    {
        public Rooms Room;

        public bool IsMTT;

        public int TableSize;

        /// <summary>
        /// Buy-in without the rake; null when the source gave no buy-in or rake.
        /// </summary>
        public double? BuyIn;

        public double? Rake;

        public Currencies Currency;

        public bool HasBounty;

        public bool IsDoubleOrNothing;

        public bool IsOmaha;

        public bool IsLimit;

        /// <summary>
        /// Derived rather than stored: any three-handed PartyPoker table counts as a Spin&amp;Go.
        /// </summary>
        public bool IsSpinNGo => Room == Rooms.PartyPoker && TableSize == 3;

        /// <summary>
        /// Throws on a null info, and treats an unknown IsMtt as not MTT.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TournamentType FromTournamentInfo(TournamentInfo info)
		{
			if (info == null)
            {
                throw new ArgumentNullException("info");
            }
			
			var result = default(TournamentType);
            result.Room = info.Room;
            result.IsMTT = info.IsMtt ?? false;
            // Nullable subtraction: a total of 11 with a rake of 1 gives 10, and if either value
            // is null the result is null.
            result.BuyIn = info.BuyIn - info.Rake;
            result.Rake = info.Rake;
            result.Currency = info.Currency;
            result.HasBounty = info.HasBounty;
            result.IsDoubleOrNothing = info.IsDoubleOrNothing;
            result.IsOmaha = info.IsOmaha;
            result.IsLimit = info.IsLimit;
            result.TableSize = info.TableSize;

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string text;
            // Point amounts put the abbreviation after the number; other currencies put it first
            // and append the rake after a plus sign only when it is above zero.
            if (BuyIn.HasValue)
            {
                if (Currency == Currencies.Points)
                {
                    text = BuyIn.Value.Rounded(2) + Currency.ToAbbreviation();
                }
                else
                {
                    text = Currency.ToAbbreviation() + BuyIn.Value.Rounded(2);

                    if (Rake.HasValue && Rake.Value > 0.0)
                    {
                        text = text + "+" + Currency.ToAbbreviation() + Rake.Value.Rounded(2);
                    }
                }
            }
            else
            {
                text = Properties.Poker.UnknownBuyin;
            }

            // A Spin&Go label leaves out every other format tag.
            if (IsSpinNGo)
            {
                text += " SpinNGo";
            }
            else
            {
                text = text + " " + (IsMTT ? "MTT" : "STT");
                if (IsOmaha)
                {
                    text += " Omaha";
                }

                if (IsLimit)
                {
                    text += " LIM";
                }

                if (IsDoubleOrNothing)
                {
                    // Only PokerStars gets a tag here; for other rooms null is appended, which
                    // adds nothing.
                    text += (Room == Rooms.PokerStars ? " Fifty50" : null);
                }

                if (HasBounty)
                {
                    text += " Knockout";
                }

                // Two seats read as HU; any other size reads like 6max.
                if (TableSize == 2)
                {
                    text += " HU";
                }
                else
                {
                    text += $" {TableSize}max";
                }
            }

            return text;
        }

        /// <summary>
        /// Orders by the game flags first, then by table size, buy-in, rake, currency and room;
        /// since false sorts before true, Hold'em types come before Omaha and STTs before MTTs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(TournamentType other)
        {
			if (IsOmaha != other.IsOmaha)
            {
				return IsOmaha.CompareTo(other.IsOmaha);
			}

			if (IsLimit != other.IsLimit)
            {
				return IsLimit.CompareTo(other.IsLimit);
			}

			if (IsMTT != other.IsMTT)
            {
                return IsMTT.CompareTo(other.IsMTT);
            }

            if (IsDoubleOrNothing != other.IsDoubleOrNothing)
            {
                return IsDoubleOrNothing.CompareTo(other.IsDoubleOrNothing);
            }

            if (IsSpinNGo != other.IsSpinNGo)
            {
                return IsSpinNGo.CompareTo(other.IsSpinNGo);
            }

            if (HasBounty != other.HasBounty)
            {
                return HasBounty.CompareTo(other.HasBounty);
            }

            if (TableSize != other.TableSize)
            {
                return TableSize.CompareTo(other.TableSize);
            }

            // A null buy-in sorts before any value, because comparing a double with a null object
            // gives a positive result and the null side returns -1; rake follows the same rule.
            if (BuyIn != other.BuyIn)
            {
                if (BuyIn != null)
                {
                    return BuyIn.Value.CompareTo(other.BuyIn);
                }

                return -1;
            }

            if (Rake != other.Rake)
            {
                if (Rake != null)
                {
                    return Rake.Value.CompareTo(other.Rake);
                }

                return -1;
            }

            if (Currency != other.Currency)
            {
                return Currency.CompareTo(other.Currency);
            }

            // This line is reached only when every field matches, so the hash codes of equal
            // values are compared.
            if (Room == other.Room)
            {
                return GetHashCode().CompareTo(other.GetHashCode());
            }

            return Room.CompareTo(other.Room);
        }
    }
}
