namespace ZenreVex.Poker
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using global::Common;
	using ZenreVex.Common;

	public static class StreetsExtensions
	{
		/// <summary>
		/// Gets the Street by abbreviation
		/// </summary>
		/// <param name="streetStr">A string with abbreviation like PF, F, T or R</param>
		/// <returns>Street that correspond street string</returns>
		public static Streets ToStreet(this string streetStr)
		{
			switch (streetStr)
			{
				case "PF":
					return Streets.Preflop;
				case "F":
					return Streets.Flop;
				case "T":
					return Streets.Turn;
				case "R":
					return Streets.River;
				default:
					throw new ArgumentException(string.Format("Can't convert \"{0}\" to Street", streetStr));
			}
		}

		/// <summary>
		/// Abbreviation could be single character F/T/R or two character PF
		/// </summary>
		/// <returns>Abbreviation in upper characters</returns>
		public static string ToShortAbbr(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return "PF";
				case Streets.Flop:
					return "F";
				case Streets.Turn:
					return "T";
				case Streets.River:
					return "R";
				default:
					throw new NotImplementedException();
			}
		}

		/// <remarks>Abbreviation has only Preflop/Flop/Turn/River values</remarks>
		/// <returns>Full street name, or null for other values</returns>
		public static string ToLongAbbr(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return "Preflop";
				case Streets.Flop:
					return "Flop";
				case Streets.Turn:
					return "Turn";
				case Streets.River:
					return "River";
				default:
					return null;
			}
		}

		/// <summary>
		/// Gets NextStreet, if street is river null is returned
		/// </summary>
		public static Streets? NextStreet(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return Streets.Flop;
				case Streets.Flop:
					return Streets.Turn;
				case Streets.Turn:
					return Streets.River;
				case Streets.River:
					return null;
				default:
					throw new NotImplementedException();
			}
		}

		public static HandStage ToHandStage(this Streets street)
		{
			// All streets other than Preflop count as Postflop.
			if (street == Streets.Preflop)
			{
				return HandStage.Preflop;
			}

			return HandStage.Postflop;
		}
	}

	public static class CardExtentions
	{
		/// <summary>
		/// Convert abbreviation like "T" to rank   T->10 ... 2->2
		/// </summary>
		/// <param name="rankAbbreviation">Abbreviation is case sensitive and doesn't support more than one symbol</param>
		/// <returns>A Rank fo the card. </returns>
		public static int ToCardRank(this string rankAbbreviation)
		{
			switch (rankAbbreviation)
			{
				case "A":
					return 14;
				case "K":
					return 13;
				case "Q":
					return 12;
				case "J":
					return 11;
				case "T":
					return 10;
				case "9":
					return 9;
				case "8":
					return 8;
				case "7":
					return 7;
				case "6":
					return 6;
				case "5":
					return 5;
				case "4":
					return 4;
				case "3":
					return 3;
				case "2":
					return 2;
				default:
					throw new ArgumentException(string.Format("Can't convert \"{0}\" to cards rank", rankAbbreviation));
			}
		}

		public static int ToCardRank(this char abbreviationChar)
		{
			// Digits map to their own value, so '7' gives 7.
			if ('2' <= abbreviationChar && abbreviationChar <= '9')
			{
				return abbreviationChar - '0';
			}

			if (abbreviationChar == 'A')
			{
				return 14;
			}

			if (abbreviationChar == 'K')
			{
				return 13;
			}

			if (abbreviationChar == 'Q')
			{
				return 12;
			}

			if (abbreviationChar == 'J')
			{
				return 11;
			}

			if (abbreviationChar == 'T')
			{
				return 10;
			}

			// Unknown characters give 0 instead of throwing, unlike the string overload.
			return 0;
		}

		public static Suits? ToCardSuitOrNull(this char suitChar)
		{
			if (suitChar == 'c') return Suits.Clubs;
			if (suitChar == 'h') return Suits.Hearts;
			if (suitChar == 's') return Suits.Spades;
			if (suitChar == 'd') return Suits.Diamonds;
			return null;
		}

		/// <summary>
		/// Reads cards from string like "AdQs", two characters per card
		/// </summary>
		/// <returns>Always new instance of List</returns>
		/// <exception cref="ArgumentException"></exception>
		public static List<Card> GetCards(this string str)
		{
			var res = new List<Card>();
			try
			{
				// The string must have an even length. An odd tail makes Substring throw, and that
				// is rethrown as ArgumentException naming the input.
				for (int i = 0; i < str.Length; i += 2)
				{
					res.Add(new Card(str.Substring(i, 2)));
				}
			}
			catch (Exception ex)
			{
				throw new ArgumentException(string.Format("Can't read cards from \"{0}\"", str), ex);
			}

			return res;
		}

		public static List<Card> ReadCards(this string str)
		{
			List<Card> res = null;
			// Returns null instead of a partial list when any card fails to read.
			if (str.TryReadCards(out res))
			{
				return res;
			}

			return null;
		}

		public static bool TryReadCards(this string str, out List<Card> cards)
		{
			ZenreVex.ParseAndProcess.Parsers.StringReader reader = new ZenreVex.ParseAndProcess.Parsers.StringReader(str);
			cards = new List<Card>();
			// Reads Length / 2 cards, so a trailing odd character is ignored. It returns false on
			// the first card that cannot be read, leaving the cards read before it in the list.
			for (int i = 0; i < str.Length / 2; i++)
			{
				var card = reader.ReadCard();
				if (card == null) return false;
				cards.Add(card);
			}

			return true;
		}
	}


	public class PocketCardsExtensions {
    }

	/// <summary>
	/// Rake => приближенно 4.5%, no more than 3 bb
	/// </summary>
	public static class RakeHelper
	{
		private static readonly double RakePercentage;
		private static readonly double MaxRake;

		static RakeHelper()
		{
			RakePercentage = 0.045;
			MaxRake = 3;
		}

		public static double GetRakeApprox(double curPot, double potDelta)
		{
			double pot = 0d;
			// Rake already charged on the pot before this delta, at 4.5% of (curPot - potDelta).
			// Example: curPot 50, potDelta 10 gives 40 * 0.045 = 1.8 already taken.
			pot = (curPot - potDelta) * RakePercentage;
			// Once the earlier part of the pot has reached the 3 cap, the new money adds no rake.
			if (pot >= MaxRake)
			{
				return 0;
			}

			double temp = potDelta * RakePercentage;
			// Only the part that brings the total up to the cap is charged. Example: earlier rake
			// 2.7 plus 0.45 on a delta of 10 goes past 3, so 0.3 is returned.
			if (pot + temp >= MaxRake)
			{
				return MaxRake - pot;
			}

			return temp;
		}

		/// <summary>
		/// Rake for the whole pot, counted as one delta from zero, capped at 3.
		/// </summary>
		public static double GetRakeApprox(double pot)
		{
			return GetRakeApprox(pot, pot);
		}
	}
	public static class PositionExtensions
	{
		public const Positions AllPositions = Positions.UTG
											  | Positions.UTG1
											  | Positions.UTG2
											  | Positions.MP
											  | Positions.MP1
											  | Positions.MP2
											  | Positions.CO
											  | Positions.BTN
											  | Positions.SB
											  | Positions.BB;

		/// <summary>
		/// Get a position by string representation from replayer statistics
		/// </summary>
		/// <param name="str">String representation like "UTG", "UTG1", etc</param>
		/// <returns>A position for the string</returns>
		/// <exception cref="ArgumentException">If string could not be converted to position</exception>
		public static Positions ToPosition(this string str)
		{
			// Matching ignores case here, unlike ToStreet and ToCardRank.
			switch (str.ToUpper())
			{
				case "UTG":
					return Positions.UTG;
				case "UTG1":
					return Positions.UTG1;
				case "UTG2":
					return Positions.UTG2;
				case "MP":
					return Positions.MP;
				case "MP1":
					return Positions.MP1;
				case "MP2":
					return Positions.MP2;
				case "CO":
					return Positions.CO;
				case "BTN":
					return Positions.BTN;
				case "SB":
					return Positions.SB;
				case "BB":
					return Positions.BB;
				default:
					throw new ArgumentException("ToPosition: " + str);
			}
		}

		/// <summary>
		/// 0 is BTN, 1 is CO, 2 is MP2, 3 is MP1, 4 is MР...
		/// </summary>
		/// <returns>8 for BB, 9 for SB</returns>
		/// <exception cref="NotImplementedException"></exception>
		public static int DistanceToBtn(this Positions pos)
		{
			switch (pos)
			{
				case Positions.BTN:
					return 0;
				case Positions.CO:
					return 1;
				case Positions.MP2:
					return 2;
				case Positions.MP1:
					return 3;
				case Positions.MP:
					return 4;
				case Positions.UTG2:
					return 5;
				case Positions.UTG1:
					return 6;
				case Positions.UTG:
					return 7;
				case Positions.BB:
					return 8;
				case Positions.SB:
					// Both blinds are placed after UTG, so the count runs the wrong way round the
					// table for them.
					return 9;
			}

			throw new NotImplementedException();
		}

		public static string ToPosAbbr(this Positions pos)
		{
			switch (pos)
			{
				case Positions.BTN:
					return "BTN";
				case Positions.CO:
					return "CO";
				case Positions.MP2:
					return "MP2";
				case Positions.MP1:
					return "MP1";
				case Positions.MP:
					return "MP";
				case Positions.UTG2:
					return "UTG2";
				case Positions.UTG1:
					return "UTG1";
				case Positions.UTG:
					return "UTG";
				case Positions.BB:
					return "BB";
				case Positions.SB:
					return "SB";
			}

			return null;
		}

		public static Positions GetNextPosition(this Positions pos, int tableSize)
		{
			// Moving one seat on is a left shift by one bit. Past the top seat for this table
			// size, the order wraps to BB.
			int nextPos = ((int) pos) << 1;
			if (nextPos > 1 << (tableSize - 1))
			{
				return Positions.BB;
			}

			return (Positions) nextPos;
		}

		public static bool IsInPosition(this Positions pos, Positions herosPos, int activePlayersCount)
		{
			// Heads-up, only SB counts as in position, whatever hero's seat is.
			if (activePlayersCount == 2)
			{
				return pos == Positions.SB;
			}

			if (pos == Positions.Undefined || herosPos == Positions.Undefined)
			{
				return false;
			}

			if (pos == Positions.BB && herosPos == Positions.SB)
			{
				return true;
			}

			// Compares raw flag values, so this depends on the bit order of Positions from BB
			// upward.
			if ((int) pos >= (int) Positions.BTN
				&& (int) pos < (int) herosPos)
			{
				return true;
			}

			if ((int) herosPos <= (int) Positions.SB
				&& (int) pos >= (int) Positions.BTN)
			{
				return true;
			}

			return false;
		}

		public static bool Intersect(this Positions pos1, Positions pos2)
		{
			if (pos1 == Positions.Undefined || pos2 == Positions.Undefined) return false;
			// Expects the two values to share at least one seat bit.
			return (pos1 & pos2) > 0;
		}

		public static string GetDescription(this Positions pos)
		{
			string res = null;
			Positions earlyPos = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1;
			// When all five early seats are set they are shown as one range, and they are cleared
			// from pos so the loop below does not list them again.
			if ((pos & earlyPos) == earlyPos )
			{
				res = "UTG-MP1,";
				pos = pos ^ earlyPos;
			}

			// Walks bits 9 down to 0, so seats are listed from the highest bit to the lowest.
			for (int i = 9; i >= 0; i--)
			{
				if ((pos & (Positions)(1 << i)) > 0)
				{
					res += ((Positions)(1 << i)).ToPosAbbr() + ",";
				}
			}
			// Drops the trailing comma. When no bit is set, res stays null here.
			return res.CutLastChar();
		}

		/// <summary>
		/// Возвращает строку с перечислением позиций, где последовательности вида: MP+1, MP, MP+2
		/// меняются на MP2-UTG и так далее.
		/// </summary>
		/// <param name="positions">Позиции</param>
		/// <returns>Строковое представление конкретной позиции</returns>
		public static string ToStringRepresentation(this Positions positions)
		{
			List<Positions> posList = positions.GetFlags().ToList();
			string res = null;

			// A single seat uses the enum name, and an empty set gives null.
			if (posList.Count == 1)
			{
				return positions.ToString();
			}

			if (posList.Count == 0)
			{
				return null;
			}
			posList.SortBy(x => -(int)x);
			var lastSeat = posList.Last();
			var curIntervalLast = posList.First();
			var prevSeat = curIntervalLast;
			foreach (var seat in posList.NotEqual(curIntervalLast))
			{
				// Seats are single bits sorted from high to low, so a quotient of exactly 2 means
				// the next seat is adjacent and the current run goes on. The last seat is held
				// back so the final run is closed below.
				if ((int)prevSeat / (int)seat == 2 && seat != lastSeat)
				{
					prevSeat = seat;
					continue;
				}

				// The run is broken, so the finished interval is written out and a new one starts
				// at this seat.
				if (seat != lastSeat)
				{
					res = res + (res == null ? "" : ",") + Row(curIntervalLast, prevSeat);
					curIntervalLast = seat;
					prevSeat = seat;
					continue;
				}

				// The last seat either closes the current run or follows a gap. In that case it is
				// written on its own after the run.
				res += res == null ? "" : ",";
				if ((int)prevSeat / (int)seat == 2)
				{
					res += Row(curIntervalLast, seat);
				}
				else
				{
					res += Row(curIntervalLast, prevSeat);
					res = res + "," + seat.ToString();
				}
			}
			return res;
		}

		/// <summary>
		/// Возвращает строковое представление интервала позиций: MP1,MP2 для соседних позиций или MP1-UTG для более длинных.
		/// </summary>
		private static string Row(Positions a, Positions b)
		{
			// Two adjacent seats are joined with a comma and longer runs with a dash. For example,
			// bits 8 and 4 give "8,4" in enum names, and bits 8 and 2 give "8-2".
			return a != b ? a + ((int) a / (int) b == 2 ? "," : "-") + b : a.ToString();
		}

		/// <summary>
		/// Shifts position by delta
		/// </summary>
		public static Positions GetPositionShifted(this Positions pos, int delta, int playersCount)
		{
			// Delta is taken from the bit index, so a positive delta moves toward lower bits. The
			// index wraps by one table length only, so |delta| must not exceed playersCount.
			var posIndex = GetPositionIndex(pos) - delta;
			if (posIndex < 0)
			{
				posIndex += playersCount;
			}
			else if (posIndex > playersCount - 1)
			{
				posIndex -= playersCount;
			}

			return (Positions)(1 << posIndex);
		}

		/// <summary>
		/// Gets Position Index: 0 for BB, 1 for SB, 2 for BTN and so on
		/// </summary>
		public static int GetPositionIndex(this Positions pos)
		{
			// Only right for a single-flag value. For combined flags this returns the index of the
			// highest set bit, and Undefined (0) gives Log(0) = -infinity cast to int.
			return (int)Math.Log((int)pos, 2);
		}
	}
}
