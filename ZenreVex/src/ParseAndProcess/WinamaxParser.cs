/*
 * Turns Winamax hand-history lines into a full HandParseResult or a lighter HandLightParseResult.
 * Parse moves one StrokesReader through the lines in order: header flags, game number, currency
 * and date; table name, size and button; seats; hero cards; antes and blinds; streets with their
 * actions; then the summary's rake, shown cards and winnings. Each step reads from where the
 * previous one left the cursor, so the steps cannot be reordered. LightParse keeps only the game
 * number, date, seats and action types from the pre-flop marker onward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	public class WinamaxParser : IHHParser
	{
		/// <summary>
		/// "H" takes a 24-hour hour of one or two digits, so single-digit hours parse without
		/// padding.
		/// </summary>
		public const string DatePlayedFormat = "yyyy/MM/dd H:mm:ss";

		/// <summary>
		/// Recognition rests only on the first line starting with "Winamax".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanParse(StringBuilder hh, List<string> strokes)
			=> strokes[0].StartsWith("Winamax");

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandParseResult Parse(StringBuilder hh, List<string> ss)
		{
			HandParseResult result = new HandParseResult(Rooms.Winamax, hh);

			StrokesReader strokes = new StrokesReader(ss, result);
			// Skips the fixed-width prefix, then sets the game flags from keywords in the header;
			// tournament headers also give buy-in, currency and rake.
			strokes.Current
				.Skip(13)
				.On("Go Fast", r => result.IsZoom = true)
				.On("Omaha ", r => result.IsOmaha = true)
				.On("Tournament", r =>
				{
					result.IsTourney = true;
					r.SkipAfter("buyIn:").ReadBuyin().ReadTournamentCurrency().SkipAfter('+').Skip(1).ReadTournamentRake();
				})
				.SkipAfter('#').SkipAfter('-').SkipAfter('-').ReadGameNumber()
				.SkipAfter('(').SkipAfter(')')
				.MoveBack(2).ReadCurrency()
				.SkipAfter('-').Skip(1).ReadDatePlayed(DatePlayedFormat);

			strokes.Next().Skip(8);
			if (result.IsTourney == true)
			{
				strokes.Current.ReadTableNameUntil('\'').ReturnOnStart().Skip(8).SkipAfter('(').ReadTournamentId().SkipAfter('#');
				// A table written as "0'" gets number 0 directly; otherwise the number is read one
				// character further on.
				if (strokes.Current.Next("0'"))
					result.TableNumber = 0;
				else
					strokes.Current.Skip(1).ReadTableNumber();
			}
			else
				strokes.Current.ReadTableNameUntil('\'');
			strokes.Current.Skip(1).ReadTableSize()
				.SkipAfter('#').ReadButtonSeatNumber();

			result.PlayersParseData = strokes.NextStartedWith("Seat ").ToList(a => ReadPlayerOnSeat(a));
			strokes.BindPlayers(result.PlayersParseData);

			// Any seat named "Incognito 1" or "Incognito 2" marks the table as anonymous.
			result.IsAnonimousTable = result.PlayersParseData.Any(x => x.Nickname == "Incognito 1" || x.Nickname == "Incognito 2");

			strokes.OnStartsWith("Dealt to", r =>
			{
				PlayerParsedData player = r.Current.Skip(9).ReadPlayer(r.PlayersSorted);

				player.IsHero = true;
				result.HeroName = player.Nickname;
				player.PocketCards = new PocketCards(ReadCardsString(r.Current.SkipAfter('[')));
			});

			foreach (var playerStroke in strokes.MoveNext().PlayersStrokesUntil(x => x.Next("*** PRE")))
			{
				// Antes are read only until an ante or small blind amount is known, so only the
				// first such line sets the value.
				if (!result.Ante.HasValue && !result.SBAmount.HasValue)
					playerStroke.Reader.On("ante", r => r.Skip(1).ReadAnte());
				// Once the big blind amount is known, later blind posts count as out of turn
				// instead of overwriting the amounts.
				if (!result.BBAmount.HasValue)
				{
					playerStroke.Reader.On("posts small", r =>
					{
						r.Skip(7).ReadSBAmount();
						playerStroke.Player.PostedSmallBlind = true;
					}).On("posts big", r =>
					{
						r.Skip(7).ReadBBAmount();
						playerStroke.Player.PostedBigBlind = true;
					});
				}
				else
					playerStroke.Reader.On("big", r => playerStroke.Player.PostedBigBlindOutOfQueue = true)
							.On("small", r => playerStroke.Player.PostedSmallBlindOutOfQueue = true);
			}

			strokes.MoveNext();
			StreetParsedData streetData = new StreetParsedData { Street = Streets.Preflop };
			result.StreetsParseData.Add(streetData);
			// Each later street is looked for only inside the previous street's handler, and
			// reassigning streetData makes later actions go to the newest street.
			strokes.OnStartsWith("*** FLOP", r =>
			{
				streetData = result.AddNextStreet(ReadCardsString(r.Current.Skip(10).SkipAfter('[')), null);
				strokes.OnStartsWith("*** TURN", r1 =>
				{
					streetData = result.AddNextStreet(ReadCardsString(r1.Current.Skip(10).SkipAfter('[').SkipAfter('[')), null);
					strokes.OnStartsWith("*** RIVER", r2 => streetData = result.AddNextStreet(ReadCardsString(r1.Current.Skip(10).SkipAfter('[').SkipAfter('[')), null));
				});
			});

			foreach (ActionStrokeReader actionStroke in strokes.ActionStrokesUntil(x => x.Next("*** SHOW") || x.Next("*** SUM")))
			{
				ActionParsedData action = ReadAction(actionStroke);
				if (action != null)
					streetData.AddAction(action);
			}

			// Moves past the summary header, so the rake comes from the line after it.
			strokes.SkipAfter(x => x.StartsWith("*** SUM"));
			strokes.Current.ReadRakeAfter("Rake ");

			foreach (var stroke in strokes.SkipUntil(x => x.StartsWith("Seat ")).StartedWith("Seat "))
			{
				int? seatNmb = stroke.Skip(5).ReadInt();
				if (seatNmb == null)
					continue;

				PlayerParsedData player = result.PlayersParseData.First(x => x.SeatNmb == seatNmb.Value);
				if (player == null)
					continue;

				// Summary cards fill only players whose cards are not yet known, and winnings add
				// up across "won" entries.
				stroke.On("[", r => 
					player.PocketCards = player.PocketCards ?? PocketCards.TryParse(ReadCardsString(r)))
					.On("won ", r => player.PotWonAtSd += r.ReadDouble());
			}

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private PlayerParsedData ReadPlayerOnSeat(StringReader r, bool reatStack = true)
		{
			return new PlayerSeatReader().ReadPlayerOnSeat(r, reatStack);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected ActionParsedData ReadAction(ActionStrokeReader reader, bool readAmount = true)
		{
			// Steps over the separator after the player name; a null type means the line is not an
			// action.
			reader.Reader.Skip(1);
			reader.ReadActionType();
			if (reader.Action.Type == null)
				return null;

			if (readAmount)
			{
				// A raise's amount follows "to", found by skipping past its 'o' and the space.
				if (reader.Action.Type == ActionTypes.Raise)
					reader.Action.Amount = reader.Reader.SkipAfter('o').Skip(1).ReadDouble();
				else if (!reader.Action.Type.Value.IsFoldOrCheck())
					reader.Action.Amount = reader.Reader.Skip(1).ReadDouble();
			}

			// The all-in flag comes from the " and is" text after the amount and its currency sign.
			reader.Action.IsAllin = reader.Reader.ContainsNext(" and is");

			return reader.Action;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ReadCardsString(StringReader reader)
		{
			// A reader already past '[' strips spaces and commas; "[Ah, Kd]" gives "AhKd".
			if (reader.Previous == '[')
				return reader.ReadUntil(']').RemoveChar(' ').RemoveChar(',');

			return reader.SkipAfter('[').ReadUntil(']').RemoveChar(' ');
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandLightParseResult LightParse(StringBuilder hh, List<string> ss)
		{
			var result = new HandLightParseResult(Rooms.Winamax, hh);
			var strokes = new StrokesReader(ss);

			strokes.Current
				.SkipAfter('#')
				.SkipAfter('-').SkipAfter('-')
				.ReadLong(x => result.GameNumber = x)
				.SkipTo(strokes.CurrentStroke.LastIndexOf("-", StringComparison.Ordinal)).Skip(1)
				.ReadDateTime(DatePlayedFormat, x => result.DatePlayed = x);

			// Skipping two lines passes the header and table lines; stacks are not read.
			var players = strokes.Skip(2).StartedWith("Seat ").ToList(a => ReadPlayerOnSeat(a, reatStack: false));
			strokes.BindPlayers(players);
			strokes.SkipAfter(x => x.StartsWith("*** PRE-FLOP"));

			result.PlayersParseData = ParseHhHelper.GetPlayerLightParseData(strokes.ActionStrokesUntil(x => x.Next("*** ")).Select(a => ReadAction(a, readAmount: false)).NotNull().ToList());

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IHHParser Clone() => new WinamaxParser();
	}
}
