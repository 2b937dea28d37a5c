/*
 * Parses PartyPoker hand histories given as a list of lines. CanParse checks the header. Parse
 * walks the lines top-down and writes everything into one HandParseResult: game number, currency
 * and game flags, date, table, button, table size, seats, blind posts, hero cards, streets, then
 * the remaining action and showdown lines. LightParse reads only the game number, the date, seats
 * without stacks, and actions without amounts, then hands those actions to
 * ParseHhHelper.GetPlayerLightParseData. Both work through a StrokesReader holding a current line,
 * so each read depends on the reads before it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	public partial class PartyPokerParser : IHHParser
	{
		/// <summary>
		/// Has no time-zone field, so the zone word (BST in the sample) has to be left out of the
		/// text before TryParseExact can match.
		/// </summary>
		public const string DateFormat = "dddd, MMMM dd, HH:mm:ss yyyy"; //Thursday, March 10, 10:10:55 BST 2011

		private bool isDynamic;

		public PartyPokerParser(bool isDynamic)
		{
			this.isDynamic = isDynamic;
		}

		public bool IsDynamic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isDynamic;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isDynamic = value;
			}
		}

		/// <summary>
		/// strokes[0] is indexed directly, so at least one line is expected; the second line is
		/// only tested when it exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanParse(StringBuilder hh, List<string> strokes)
		{
			// Either of the first two lines may hold the header.
			return strokes[0].StartsWith("***** Hand History for G") || strokes.Count > 1 && strokes[1].StartsWith("***** Hand History for G");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandParseResult Parse(StringBuilder hh, List<string> ss)
		{
			var result = new HandParseResult(Rooms.PartyPoker, hh);
			// The reader is given result, so its Read* calls such as ReadGameNumber and
			// ReadCurrency store their values straight into it. Skip(18) passes "***** Hand
			// History" (5 + 1 + 4 + 1 + 7 characters).
			var strokes = new StrokesReader(ss, result);

			//***** Hand History for Game 17436160 *****
			strokes.Current
				.Skip(18)
				.SkipAfter("for Game ")
				.ReadGameNumber();

			//$10 USD NL Texas Hold'em - Thursday, March 10, 10:10:55 BST 2011
			strokes.Next()
				.ReadCurrency();

			// Either this marker or a "Buy-in" text further on sets IsTourney.
			if (strokes.Current.ContainsNext("Trny:", 50))
			{
				result.IsTourney = true;
				strokes.Current.SkipAfter("Trny:").ReadTournamentId();
			}

			// Each flag is a separate search of the same line, with its own length limit.
			result.IsLimit = strokes.Current.ContainsNext("FL Texas", 30);
			result.IsPotLimit = strokes.Current.ContainsNext("PL Texas", 30);
			result.IsOmaha = strokes.Current.ContainsNext("Omaha", 30);
			result.IsZoom = strokes.Current.ContainsNext("fastforward", 40);

			//Buy-In: $10.30/$0.30 USD
			if (strokes.Current.Stroke.IndexOf("Buy-in", 0, 50) != -1)
			{
				strokes.Current
					.SkipTo(5)
					.SkipAfter('\'')
					.SkipAfter(' ')
					.ReadTournamentCurrency()
					.ReadBuyin();

				result.IsTourney = true;
			}

			//Thursday, March 10, 10:10:55 BST 2011
			strokes.Current.SkipTo(strokes.CurrentStroke.LastIndexOf("-", StringComparison.Ordinal)).Skip(2);
			DateTime datePlayed;
			// The date text is built from three reads: up to the time, the seven characters from
			// there, and four characters after the next space. This leaves out the zone word
			// between time and year. If parsing fails, DatePlayed stays unset.
			if (DateTime.TryParseExact(strokes.Current.ReadUntil(':') + strokes.Current.ReadNext(7) + strokes.Current.SkipAfter(' ').SkipSpaces().ReadNext(4), PartyPokerParser.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out datePlayed))
			{ //Thursday, March 10, 10:10:00 2011
				result.DatePlayed = datePlayed;
			}

			strokes.Skip(1);

			// Tournament lines hold the table name in parentheses and a number after '#'; cash
			// lines hold the name up to the first space.
			if (result.IsTourney == true)
			{
				result.TournamentInfo.IsDoubleOrNothing = strokes.Current.Stroke.Contains("Double or Nothing");

				if (strokes.Current.ContainsNext("Turbo"))
				{
					result.TournamentInfo.SpeedType = TournamentSpeedTypes.Turbo;
				}

				//Table 1 (100027745 #1, Turbo) - 6max
				strokes.Current
					.Skip(6)
					.ReadTableNameAfter(')')
					.SkipAfter('#')
					.ReadTableNumber();
			}
			else
			{
				//Table TableName
				strokes.Current
					.Skip(6)
					.ReadTableNameUntil(' ')
					.ReadTableNumber();
			}

			//Table is 6 max.  The button is in seat #5
			strokes.Next()
				.Skip(5)
				.ReadButtonSeatNumber();

			//Total number of players : 6/10
			strokes.Next()
				.Skip(25)
				.SkipAfter('/')
				.ReadTableSize();

			//Seat 1: Player1 (24440 in chips)
			result.PlayersParseData = strokes.NextStartedWith("Seat ").ToList(r => ReadPlayerOnSeat(r, true));
			// After binding, the blind loop below receives each line together with its seated
			// player as pss.Player.
			strokes.BindPlayers(result.PlayersParseData);

			//party
			if (result.IsTourney != null && result.IsTourney.Value)
			{
				strokes.OnStartsWith("Blinds-Antes", r =>
				{
					// Spaces are removed inside the parentheses. Small blind, big blind and ante
					// are then read with one separator character skipped between each.
					var sr = new StringReader(r.Current.SkipAfter('(').ReadUntil(')').RemoveSpaces(), result);
					sr
						.ReadSBAmount()
						.Skip(1)
						.ReadBBAmount()
						.Skip(1)
						.ReadAnte();
				});
				strokes.OnStartsWith("Blinds(", r =>
				{
					var sr = new StringReader(r.Current.SkipAfter('(').ReadUntil(')').RemoveSpaces(), result);
					sr
						.ReadSBAmount()
						.Skip(1)
						.ReadBBAmount();
				});
			}

			//Player1: posts the ante 30
			//Player2 posts small blind [5]
			//Player3 posts big blind [10].
			//Player4 posts small & big blinds [5 10]
			foreach (var pss in strokes.PlayersStrokesUntil(r => r.Next("** Dealing")))
			{
				pss.Reader.Skip(1); //1. because symbol ':'
				// Skip(6) passes "posts " on lines that start with 'p'.
				if (pss.Reader.Current == 'p')
				{
					pss.Reader.Skip(6);
					// Ante, small blind and big blind are each taken from the first matching post
					// only. A repeat post of the same kind fails its HasValue test and falls to
					// the cash-only branch. Skip(13) passes "small blind [" and Skip(11) passes
					// "big blind [".
					if (!result.Ante.HasValue && pss.Reader.Next("ante"))
					{
						result.Ante = pss.Reader.Skip(6).ReadDouble();
					}
					else if (!result.SBAmount.HasValue && pss.Reader.Next("small"))
					{
						result.SBAmount = pss.Reader.Skip(13).ReadDouble();
						pss.Player.PostedSmallBlind = true;
					}
					else if (!result.BBAmount.HasValue && pss.Reader.Next("big"))
					{
						result.BBAmount = pss.Reader.Skip(11).ReadDouble();
						pss.Player.PostedBigBlind = true;
					}
					else if (result.IsTourney != true)
					{
						// Extra posts are only classed once the regular big blind is known.
						if (result.BBAmount.HasValue) //only for cash
						{
							if (pss.Reader.Next("big blind"))
							{
								pss.Player.PostedBigBlindOutOfQueue = true;
							}
							else if (pss.Reader.Next("small blind"))
							{
								pss.Player.PostedSmallBlindOutOfQueue = true;
							}

							// The search starts past the nickname plus five characters, so the
							// nickname itself cannot match; a "+ dead" post is marked as a small
							// blind out of queue.
							if (pss.Reader.Stroke.IndexOf("+ dead", pss.Player.Nickname.Length + 5, StringComparison.Ordinal) != -1)
							{
								pss.Player.PostedSmallBlindOutOfQueue = true;
							}
						}
					}
				}
			}

			//Dealt to Hero [6h 8d]
			strokes.MoveNext();
			// Skip(9) passes "Dealt to " to the hero's nickname, and the cards come from inside
			// the brackets.
			if (strokes.Current.Next("Dealt to"))
			{
				strokes.Current
					.Skip(9)
					.ReadHeroPlayer(strokes.PlayersSorted)
					.PocketCards = new PocketCards(ReadCards(strokes.Current.SkipAfter('[')));
			}

			//** Dealing preflop 
			//[5c 8s]
			//Player1: checks
			//Player2: checks
			//[8h]
			var streetData = new StreetParsedData { Street = Streets.Preflop };
			result.StreetsParseData.Add(streetData);

			//Player1: raises $0.35 to $0.55 and is all-In
			//** Dealing flop **
			//[7s 4c 4h] (Total Pot:1.26, 2 Players)
			//**** Dealing Flop ****
			//[5h Kh 4d]
			//Hero: bets $25 and is all-In

			strokes.OnStartsWith("** Dealing F", r =>
			{
				streetData = result.AddNextStreet(ReadCards(r.Current.Skip(15).SkipAfter('[')), null);
				// The turn handler is only set up inside the flop callback, and the river handler
				// inside the turn callback.
				strokes.OnStartsWith("** Dealing T", r1 =>
				{
					streetData = result.AddNextStreet(ReadCards(r1.Current.Skip(15).SkipAfter('[')), null);
					strokes.OnStartsWith("** Dealing R", r2 =>
					{
						streetData = result.AddNextStreet(ReadCards(r1.Current.Skip(16).SkipAfter('[')), null);
					});
				});
			});

			foreach (var r in strokes.NextStrokesUntilEnd())
			{
				PlayerParsedData player;
				if ((player = r.ReadPlayer(strokes.PlayersSorted)) != null)
				{
					// The checks short-circuit: the first phrase found handles the line and the
					// rest are skipped, and only a line matching none of them is read as an
					// action. Cards already known are kept. Each "wins" line adds to PotWonAtSd,
					// so several won pots sum.
					if (!r.Contains("doesn't show", r1 =>
					player.PocketCards = player.PocketCards ?? PocketCards.TryParse(ReadCards(r1))) &&
					!r.Contains("shows", r1 =>
					player.PocketCards = player.PocketCards ?? PocketCards.TryParse(ReadCards(r1))) &&
					!r.Contains("wins", r1 =>
					player.PotWonAtSd += r1.ReadDouble()) && !r.Contains("finished in ", r1 =>
					{
						player.TournamentInfo.LeftTournament = true;
						player.TournamentInfo.Place = r1.ReadInt();
					}))
					{
						var action = ReadAction(new ActionStrokeReader(player, r), true); //party
						if (action != null)
						{
							streetData.AddAction(action);
						}
					}
				}
				else if (r.Next("Player"))
				{
					//Player Player1 finished in 6 place.
					if ((player = r.Skip(7).ReadPlayer(strokes.PlayersSorted)) != null)
					{
						// Skip(7) passed "Player " to reach the nickname; the finish place is the
						// number after "finished in ".
						r.On("finished in ", r1 =>
						{
							player.TournamentInfo.LeftTournament = true;
							player.TournamentInfo.Place = r1.ReadInt();
						});
					}
				}
			}

			result.CheckPlanetConverter();

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandLightParseResult LightParse(StringBuilder hh, List<string> ss)
		{
			var result = new HandLightParseResult(Rooms.PartyPoker, hh);
			// No result is passed, so each value below is assigned by hand.
			var strokes = new StrokesReader(ss);

			//***** Hand History for Game 17437881 *****
			result.GameNumber = strokes.Current
			.Skip(18)
			.SkipAfter("for Game ")
			.ReadLong()
			.Value;

			//Thursday, March 10, 10:12:57 BST 2011
			strokes.Next().SkipTo(strokes.CurrentStroke.LastIndexOf("-", StringComparison.Ordinal)).Skip(1).SkipSpaces();
			// Built the same way as in Parse, except that after the dash this pass skips one
			// character plus any spaces instead of two characters.
			DateTime datePlayed;
			if (DateTime.TryParseExact(strokes.Current.ReadUntil(':') + strokes.Current.ReadNext(7) + strokes.Current.SkipAfter(' ').SkipSpaces().ReadNext(4), PartyPokerParser.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out datePlayed))
			{ //Thursday, March 10, 10:10:00 2011
				result.DatePlayed = datePlayed;
			}

			//Player Player1 (Small Blind) has timed out
			//Player Player2 (Big Blind) has timed out
			//Hero in TableName has requested TIME
			//Seat 1: Player3 (24440 in chips)
			//Seat 2: Player1 (21405 in chips)
			var playersParseData = strokes.Skip(3).SkipUntil(r => r.StartsWith("Seat ")).StartedWith("Seat ").ToList(r =>
			{
				// Reached by skipping three lines and any notices before the first "Seat " line;
				// stacks are not read in this pass.
				return ReadPlayerOnSeat(r, false);
			});

			strokes.BindPlayers(playersParseData);

			// Reads from the line after the first "** Dealing" up to the next line starting with
			// "** ", takes no amounts, and drops lines that yield no action (null).
			var actions = strokes
					.SkipAfter(r => r.StartsWith("** Dealing"))
					.ActionStrokesUntil(r => r.Next("** "))
					.Select(x => ReadAction(x, false))
					.NotNull()
					.ToList();

			result.PlayersParseData = ParseHhHelper.GetPlayerLightParseData(actions);


			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize = true)
		{
			return new PlayerSeatReader().ReadPlayerOnSeat(reader, readStacksize);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected ActionParsedData ReadAction(ActionStrokeReader reader, bool readAmount = true)
		{
			//Hero: is all-in
			//Player1 is all-In
			//Hero: Is all-In
			//Hero: Is all-In $10
			//Player2: raises $0.35 to $0.55 and is all-In
			//Player3 is all-in
			if (reader.Reader.Skip(1).Next("is all-In"))
			{
				reader.Action.IsAllin = true;
			}
			else
			{
				reader.Action.IsAllin = false;
				reader.ReadActionType();
			}

			if (reader.Action.Type == null && reader.Action.IsAllin != true)
			{
				return null;
			}

			// IsAllin is tested first, so Type.Value is never read on an all-in line without a
			// type. All-in lines and non-fold/check actions take the amount after '['; folds,
			// checks and the light pass take none.
			if (readAmount && (reader.Action.IsAllin != true && reader.Action.Type.Value.IsFoldOrCheck()) == false)
			{
				reader.Action.Amount = reader.Reader.SkipAfter('[').ReadDouble();
			}

			return reader.Action;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string ReadCards(StringReader reader)
		{
			// If the reader is just past '[', it reads on to ']'; otherwise it first moves past
			// '['. Spaces and commas are stripped, so "[7s 4c 4h]" becomes "7s4c4h".
			return reader.Previous == '[' ? reader.ReadUntil(']').RemoveChar(' ').RemoveChar(',') : reader.SkipAfter('[').ReadUntil(']').RemoveChar(' ').RemoveChar(',');
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IHHParser Clone()
		{
			// Only the IsDynamic flag carries over to the copy.
			return new PartyPokerParser(IsDynamic);
		}
	}
}
