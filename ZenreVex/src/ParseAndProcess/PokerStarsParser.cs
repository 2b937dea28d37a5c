/*
 * Turns one PokerStars hand history, already split into lines, into a HandParseResult (Parse) or a
 * smaller HandLightParseResult (LightParse). Parse reads every line once, in order, through a
 * single StrokesReader: header, table line, seat lines, blind posts, the hero's cards, actions,
 * showdown and summary. The street, run-it-twice and "Uncalled bet" handlers are registered with
 * OnStartsWith before the action loop. They assign the streetData and actionsCompleted locals that
 * the loop then reads. ReadPlayerOnSeat and ReadActionOnPlayer are shared by both parse paths, and
 * LightParse calls them with flags that turn off stack and amount reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using Common;

using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	public class PokerStarsParser : IHHParser
	{
		//************************************************************************
		//************************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanParse(StringBuilder hh, List<string> strokes)
		{
			// Recognition rests only on the prefix of the first line, so an empty list throws
			// instead of returning false.
			return strokes[0].StartsWith("PokerSt");
		}

		//************************************************************************
		//************************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandParseResult Parse(StringBuilder hh, List<string> ss)
		{
			HandParseResult result = new HandParseResult(Rooms.PokerStars, hh);
			StrokesReader strokes = new StrokesReader(ss, result);

			//Game - ID and Heads Up (Currency, Tournament, Info)
			if (strokes.Current.Stroke[11] == 'Z')
			{
				result.IsZoom = true;
				strokes.Current.Index += 16;
			}
			else
				strokes.Current.Index += 11;

			result.GameNumber = (long)strokes.Current.Skip(6).ReadLongFromCurrent();

			// After the game number, the character two places on is 'T' for tournaments, and a 'Z'
			// in the same spot also marks a zoom hand.
			result.IsTourney = (strokes.Current.Skip(2).Current == 'T');
			if (strokes.Current.Current == 'Z')
				result.IsZoom = true;
			result.IsOmaha = strokes.Current.ContainsNext("Omaha");
			result.IsCap = strokes.Current.ContainsNext("Cap ");
			result.IsLimit = strokes.Current.ContainsNext("'em Limit");

			// IsTourney was just assigned, so reading Value cannot throw here.
			if (result.IsTourney.Value)
			{
				result.TournamentInfo = new TournamentInfoParsed();
				result.TournamentInfo.TournamentId = (int)strokes.Current.Skip(12).ReadIntFromCurrent();
				result.TournamentInfo.Currency = strokes.Current.Skip(2).ReadCurrencyFromStart();
				// A freeroll keeps Points as its currency and reads no buy-in, so BuyIn stays
				// unset.
				if(strokes.Current.Current == 'F')//Freeroll
					result.TournamentInfo.Currency = Currencies.Points;
				else
					result.TournamentInfo.BuyIn = strokes.Current.ReadDouble();

				// The buy-in is "X", "X+Y" or "X+Y+Z". With two '+' signs the middle value is the
				// bounty and the last is the rake, so 10+5+1 gives BuyIn 10, Bounty 5, Rake 1.
				// With one sign, 10+1 gives Rake 1.
				if (strokes.Current.SkipSpaces().Current == '+')
				{
					var fee = strokes.Current.Skip(1).ReadDouble();

					if (strokes.Current.SkipSpaces().Current == '+')
					{
						result.TournamentInfo.HasBounty = true;
						result.TournamentInfo.Bounty = fee;
						result.TournamentInfo.Rake = strokes.Current.Skip(1).SkipSpaces().ReadDouble();
					}
					else
						result.TournamentInfo.Rake = fee;
				}

				if (strokes.Current.ContainsNext("Match Round"))
					result.TournamentInfo.IsShootout = true;

				// In tournament headers the date starts one character after the second '-' that
				// follows the cursor.
				result.DatePlayed = strokes.Current.SkipAfter('-').SkipAfter('-').Skip(1).ReadDateTime("yyyy/MM/dd H:mm:ss");
			}
			else
			{
				result.Currency = strokes.Current.SkipAfter('(').ReadCurrencyFromStart();
				// Cash headers take the date from just after the last '-' on the line.
				result.DatePlayed = strokes.Current.SkipTo(strokes.CurrentStroke.LastIndexOf('-')).Skip(1).ReadDateTime("yyyy/MM/dd H:mm:ss");
			}

            // If a bracketed second date follows and parses, it replaces the date read above. If
            // it fails to parse, the first date is kept.
            var tmpDt = strokes.Current.SkipAfter('[');
            if (tmpDt.HasCurrent)
            {
                var dt = strokes.Current.SkipSpaces().ReadDateTime("yyyy/MM/dd H:mm:ss");
                if (dt.HasValue)
                    result.DatePlayed = dt;
            }

            strokes.Next().Skip(7);
			if (strokes.Current.ContainsNext("Play Money"))
				result.Currency = Currencies.PlayMoney;
			if (result.IsTourney.Value) 
			{
				// For tournaments the table line holds the tournament token, then the table number
				// up to the quote. Cash tables keep everything up to the quote as the name.
				result.TableName = strokes.Current.ReadUntil(' ');
				result.TableNumber = strokes.Current.Skip(1).ReadUntil('\'').ToInt();
			}
			else
				result.TableName = strokes.Current.ReadUntil('\'');

			result.ButtonSeatNmb = (int)strokes.Current.Skip(2).ReadTableSize().SkipAfter('#').ReadIntFromCurrent();

			// Stacks are read with currency symbols only for real-money games with a known
			// currency. Tournament and play-money stacks are read without them.
			result.PlayersParseData = strokes.NextStartedWith("Seat ").ToList(x => ReadPlayerOnSeat(x, result.Currency.HasValue && result.Currency != Currencies.PlayMoney));
			strokes.BindPlayers(result.PlayersParseData);

			// If any nickname itself contains "folded", that word no longer marks a folded summary
			// line. The summary loop then processes every seat line.
			bool didHero = result.PlayersParseData.Any(x => x.Nickname.Contains("folded"));
			foreach (var ps in strokes.PlayersStrokesUntil(r => r.Stroke.StartsWith("*** ")))
			{
				// Each line from here to the first "***" belongs to a bound player. The skip moves
				// past the separator after the name, and a 'p' there marks a post.
				ps.Skip(2);

				if (ps.Reader.Current == 'p')
				{
					ps.Reader.Skip(6);

					// Only the first ante, small blind and big blind set the hand amounts; a small
					// blind counts only before the big blind.
					if (result.Ante == null && ps.Reader.Next("the ante"))
						result.Ante = ps.Reader.Skip(9).ReadDouble();
					else if (result.SBAmount == null && result.BBAmount == null && ps.Reader.Next("small"))
					{
						result.SBAmount = ps.Reader.Skip(12).ReadDouble();
						ps.Player.PostedSmallBlind = true;
					}
					else if (result.BBAmount == null && ps.Reader.Next("big"))
					{
						result.BBAmount = ps.Reader.Skip(10).ReadDouble();
						ps.Player.PostedBigBlind = true;
					}
					else if (result.BBAmount != null && !result.IsTourney.Value)
					{
						if (ps.Reader.Next("small b"))
							ps.Player.PostedSmallBlindOutOfQueue = true;
						else if (ps.Reader.Next("big b"))
							ps.Player.PostedBigBlindOutOfQueue = true;
						else if (ps.Reader.Next("small &"))
						{
							ps.Player.PostedBigBlindOutOfQueue = true;
							ps.Player.PostedSmallBlindOutOfQueue = true;
						}
					}
				}
			}

			PlayerParsedData player;
			// Only the line right after the posts is checked. A hero is recorded only when that
			// line starts with "Dealt to" and the name matches a seated player.
			if (strokes.MoveNext().CurrentStroke.StartsWith("Dealt to"))
				if ((player = strokes.Current.Skip(9).ReadPlayer(strokes.PlayersSorted)) != null)
				{
					player.PocketCards = new PocketCards(strokes.Current.SkipAfter('[').ReadCard(), strokes.Current.Skip(1).ReadCard());
					player.IsHero = true;
					result.HeroName = player.Nickname;
				}
				
			// Preflop is always added first. The street callbacks below append later streets and
			// repoint streetData, so the actions that follow land on the current street.
			StreetParsedData streetData = new StreetParsedData { Street = Streets.Preflop };
			result.StreetsParseData.Add(streetData);
			strokes.OnStartsWith("*** FIRST RIVER ***", r =>
			{
				result.ContainsRunItTwice = true;
				result.RunItTwiceFirstBoard = ReadBoard(r.Current);

				strokes.OnStartsWith("*** SECOND RIVER ***", r1 => result.RunItTwiceSecondBoard = ReadBoard(r1.Current));
			});

			// The handlers are nested so a turn is registered only after a flop and a river only
			// after a turn. The flop takes the first bracket; the turn and river skip ahead to a
			// later bracket. Spaces are removed so the cards are joined into one string.
			strokes.OnStartsWith("*** F", r =>
			{
				streetData = result.AddNextStreet(r.Current.Skip(14).ReadUntil(']').Remove(" "), null);

				strokes.OnStartsWith("*** T", r1 =>
				{
					streetData = result.AddNextStreet(r1.Current.Skip(14).SkipAfter('[').ReadUntil(']').Remove(" "), null);

					strokes.OnStartsWith("*** R", r2 =>
					{
						streetData = result.AddNextStreet(r2.Current.Skip(15).SkipAfter('[').ReadUntil(']').Remove(" "), null);
					});
				});
			});
			
			bool actionsCompleted = false;
			// The returned amount goes to the player named on the line, and actionsCompleted stops
			// any later line from being recorded as an action.
			strokes.OnStartsWith("Uncalled bet", r =>
			{
				r.Current.Skip(14).ReadDouble(x =>
				{
					r.Current.Skip(14).ReadPlayer(strokes.PlayersSorted).ReturnedBet = x;
				});
				actionsCompleted = true;
			});
			

			ActionParsedData action;
			foreach (ActionStrokeReader action_stroke in strokes.ActionStrokesUntil(x => x.Next("*** SHOW") || x.Next("*** SUM")))
			{
				// The start index is kept so a line that is not a valid action, or that comes
				// after the actions end, can be read again from just past the name.
				int initIndex = action_stroke.Reader.Index;
				action = null;

				//Can not check result.Currency, because tournament data have currency too.
				if (!actionsCompleted && (action = ReadActionOnPlayer(action_stroke, result.Currency.HasValue)) != null)
				{
					streetData.AddAction(action);
				}

				if (actionsCompleted || action == null)
				{
					// A "shows" line stores the player's hole cards and also ends action reading.
					action_stroke.Reader.Index = initIndex + 2;
					if (action_stroke.Reader.Next("shows"))
					{
						action_stroke.Player.PocketCards = new PocketCards(action_stroke.Reader.Skip(7).ReadCard(), action_stroke.Reader.Skip(1).ReadCard());
						actionsCompleted = true;
					}
				}
			}

			// Showdown lines are only used for tournament results: finishing place with an
			// optional prize, an outright win, a bounty, or a rebuy.
			if (strokes.Current.Stroke.StartsWith("*** SHOW"))
				foreach (var playerReader in strokes.MoveNext().PlayersStrokesUntil(r => r.Next("*** SUM")))
				{
					playerReader.Skip(1);
					
					if (result.IsTourney.Value)
					{
						#region tournament reading
						if (playerReader.Reader.Next("fin"))
						{
							playerReader.Reader.Skip(27);
							playerReader.ReadTournamentPlace();

							playerReader.Reader.Skip(3).SkipAfter('d');
							if(playerReader.Reader.HasCurrent)
								playerReader.ReadPrize();
						}
						else if (playerReader.Reader.Next("wins the tournament"))
						{
							playerReader.Player.TournamentInfo.Place = 1;
							playerReader.Player.TournamentInfo.LeftTournament = true;
							playerReader.Reader.SkipAfter("ives");

							if(playerReader.Reader.HasCurrent)
								playerReader.ReadPrize();
						}
						else if (playerReader.Reader.Next("wins the"))
						{
							if (playerReader.Reader.ContainsNext("bounty for eliminating"))
							{
								playerReader.Skip(9);
								playerReader.ReadBounty();
							}
						}
						else if (playerReader.Reader.Next("re-buys and receives "))
						{
							playerReader.Player.TournamentInfo.DidRebuy = true;

							playerReader.Player.TournamentInfo.RebuyAmount = playerReader.Reader.Skip(30).SkipAfter("for ").ReadDouble();

							// A rebuy that costs more than the buy-in plus 0.01 counts as a double
							// rebuy. With a buy-in of 10, a rebuy of 20 sets DidDoubleRebuy but
							// 10.01 does not.
							if (playerReader.Player.TournamentInfo.RebuyAmount > result.TournamentInfo.BuyIn + 0.01) //0.01 - rake hand fix
								playerReader.Player.TournamentInfo.DidDoubleRebuy = true;
						}
						#endregion
					}
				}

			if (strokes.Current.Stroke.StartsWith("*** SUM"))
			{
				// The rake is read from the line right after the summary header.
				strokes.Next().ReadRakeAfter("Rake ");

				foreach (var ps in strokes.SkipUntil(x => x.StartsWith("Seat ")).StartedWith("Seat "))
				{
					if (didHero || !ps.Stroke.Contains("folded"))
					{
						ps.Skip(5).SkipAfter(':').Skip(1);
						player = ps.ReadPlayer(strokes.PlayersSorted);

						if (player != null)
						{
							ps.Skip(1);
							// Each phrase search starts again from just past the name, because a
							// failed SkipAfter leaves the cursor moved or used up.
							int initIndex = ps.Index;
							if (ps.SkipAfter("ected ").HasCurrent)
								player.PotWonAtSd += ps.ReadDouble();
							else
							{
								ps.Index = initIndex;
								if (ps.SkipAfter("showed").HasCurrent)
								{
									// Cards already known from the hand body are kept, and summary
									// cards only fill in a missing pair.
									player.PocketCards = player.PocketCards ?? PocketCards.FromCards(ps.Skip(2).ReadCard(), ps.Skip(1).ReadCard()); //show and reject shows too
									ps.Index = initIndex;
									if (ps.SkipAfter("and won ").HasCurrent)
									{
										player.PotWonAtSd += ps.ReadDouble();
										// In a run-it-twice hand, a second ", and won" amount is
										// added to the first one.
										if (result.ContainsRunItTwice == true && ps.SkipAfter(", and won").HasCurrent)
											player.PotWonAtSd += ps.ReadDouble();
									}
								}
								else
								{
									ps.Index = initIndex;
									if (ps.SkipAfter("mucked").HasCurrent)
										player.PocketCards = player.PocketCards ?? PocketCards.FromCards(ps.Skip(2).ReadCard(), ps.Skip(1).ReadCard()); //show and reject shows too
								}
							}
						}
					}
				}
			}

			result.CheckPlanetConverter();
			return result;
		}


		//************************************************************************
		//************************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandLightParseResult LightParse(StringBuilder hh, List<string> ss)
		{
			HandLightParseResult result = new HandLightParseResult(Rooms.PokerStars, hh);
			StrokesReader sr = new StrokesReader(ss);

			// LightParse reads only the game number, the date, the seats and the preflop actions.
			// The game number comes from after the first '#' past character 11.
			result.GameNumber = (long)sr.Current.Skip(11).SkipAfter('#').ReadLong();

			// Whether the character after the first '/' is a currency symbol decides if amounts
			// are read with currency.
			bool hasCurrency = sr.Current.SkipAfter('/').Current.IsCurrencyChar();
			// The date starts two characters after the last '-', which skips the dash and the
			// space after it.
			result.DatePlayed = sr.Current.SkipTo(sr.Current.Stroke.LastIndexOf('-') + 2).ReadDateTime("yyyy/MM/dd H:mm:ss");

			var tmpDt = sr.Current.SkipAfter('[');
			if (tmpDt.HasCurrent)
			{
				var dt = sr.Current.SkipSpaces().ReadDateTime("yyyy/MM/dd H:mm:ss");
				if (dt.HasValue)
					result.DatePlayed = dt;
			}

			#region players
			// Stack sizes are not read here.
			List<PlayerParsedData> players = sr.Skip(1).NextStartedWith("Seat ").ToList(x => ReadPlayerOnSeat(x, hasCurrency, false));
			sr.BindPlayers(players);

			// Only lines between the hole-cards header and the next "***" section are read. Lines
			// that are not actions come back null and are dropped. With the false flag, no amount
			// is read for any action type.
			result.PlayersParseData = ParseHhHelper.GetPlayerLightParseData(sr
				.SkipAfter(x => x.StartsWith("*** HO")).ActionStrokesUntil(x => x.Next("*** "))
				.Select(x => ReadActionOnPlayer(x, hasCurrency, false)).NotNull().ToList());

			#endregion
			
			return result;
		}

		//************************************************************************
		//************************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool hasCurrency, bool readStacksize = true)
		{
			PlayerParsedData data = new PlayerParsedData
			{
				SeatNmb = (int)reader.Skip(5).ReadInt()
			};

			// The nickname ends before the last '(' found at least 10 characters from the end of
			// the line. If the character after it is 'm', that parenthesis is passed over and the
			// search runs again 10 characters earlier.
			int lastAfterNickIndex = reader.Stroke.LastIndexOf('(', reader.Stroke.Length - 10);
			if (reader.Stroke[lastAfterNickIndex + 1] == 'm')
				lastAfterNickIndex = reader.Stroke.LastIndexOf('(', lastAfterNickIndex - 10);
			data.Nickname = reader.Skip(2).ReadUntil(lastAfterNickIndex - 1);//1 is space before (, (there can be 1-2 spaces)
			
			if(readStacksize)
				data.Stacksize = reader.Skip(2).ReadDoubleFromCurrent(hasCurrency);

			// The line counts as sitting out if "out" follows 10 characters past the stack, or if
			// "is s" follows.
			if (reader.Skip(10).ContainsNext("out") || reader.ContainsNext("is s"))
				data.IsSittingOut = true;

			return data;
		}
		
		//************************************************************************
		//************************************************************************
		private string ReadBoard(StringReader reader)
		{
			// Both bracketed card groups are joined and their spaces removed, which gives one
			// string for the whole board.
			return (reader.Skip(16).SkipAfter('[').ReadUntil(']') + reader.SkipAfter('[').ReadUntil(']')).Remove(" ");
		}

		//************************************************************************
		//************************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		private ActionParsedData ReadActionOnPlayer(ActionStrokeReader player_stroke, bool hasCurrency, bool readCheckAndFoldStacksize = true)
		{
			// The action type comes from the characters after the name. A null type means the line
			// is not an action, and the caller then reads it another way.
			player_stroke.Action.Type = ParseHhHelper.ReadActionTypeByChars(player_stroke.Reader.Skip(2));

			if (player_stroke.Action.Type == null)
				return null;
			if (readCheckAndFoldStacksize)
			{
				// For raises the amount after the first 'o' is used, so "raises 2 to 6" gives 6.
				// Other non-check, non-fold actions read the amount right after the verb.
				if (player_stroke.Action.Type == ActionTypes.Raise)
					player_stroke.Action.Amount = player_stroke.Reader.SkipAfter('o').Skip(1).ReadDouble();
				else if (!player_stroke.Action.Type.Value.IsFoldOrCheck())
					player_stroke.Action.Amount = player_stroke.Reader.Skip(1).ReadDouble();
			}

			// All-in is set only when " and is" comes right after the amount.
			player_stroke.Action.IsAllin = player_stroke.Reader.Next(" and is");

			return player_stroke.Action;
		}


		#region ICloneable Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IHHParser Clone()
		{
			// The parser holds no fields, so a fresh instance is a full copy.
			return new PokerStarsParser();
		}

		#endregion
	}
}
