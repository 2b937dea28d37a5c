/*
 * Turns hand histories that start with "Game started at:" and end with a "Game ended at" line into
 * HandParseResult objects. Parse moves a WPNStrokesReader forward through the text in a fixed
 * order: header (date, game number, table or tournament details), button seat, seats, blind and
 * hero-card lines, preflop and board actions, then rake and per-player results. Each read starts
 * where the previous one stopped, so the steps cannot be reordered. LightParse follows the same
 * order but reads only the date, game number, seats and actions, and leaves action amounts unread.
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
    /// <summary>
    /// WPN Parser
    /// </summary>
    public class WPNParser : IHHParser
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanParse(StringBuilder hh, List<string> strokes)
        {
            // An empty list makes strokes[0] throw, and a list with only blank lines makes Last
            // throw, so callers must pass at least one non-blank line.
            return strokes[0].StartsWith(@"Game started at:") && strokes.Last(x => !string.IsNullOrWhiteSpace(x)).StartsWith(@"Game ended at");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandParseResult Parse(StringBuilder hh, List<string> strokesArray)
        {
            HandParseResult result = new HandParseResult(Rooms.WinningPokerNetwork, hh);
            WPNStrokesReader strokes = new WPNStrokesReader(strokesArray, result);

            // The "H" in the format allows a one-digit hour.
            result.DatePlayed = strokes.Current.Skip("Game started at: ".Length).ReadDateTime("yyyy/MM/dd H:mm:ss");
            // The second line holds the game number after nine skipped characters; "(Cap)"
            // anywhere after it marks the hand as a cap game.
            strokes.Next().Skip(9).ReadGameNumber().On("(Cap)", r => result.IsCap = true);
            if (!strokes.Current.Skip(1).SkipAfter('/').SkipAfter(' ').ContainsNext(", Table"))//sit&go, NL
            {
                // For non-tournament tables the name is everything before the last '(' on the
                // line.
                result.TableName = strokes.Current.ReadUntil(strokes.CurrentStroke.LastIndexOf('('));
            }
            else//tournament
            {
                result.IsTourney = true;
                result.TournamentInfo = new TournamentInfoParsed();
                // "Jackpot Poker" sets the Spin&Go flag and "Hyper Turbo" sets SuperTurbo speed;
                // on "-Max" the reader steps back six characters to read the seat count written
                // before it.
                strokes.Current.On("Jackpot Poker", a => result.TournamentInfo.IsSpinNGo = true).On("Hyper Turbo", a => result.TournamentInfo.SpeedType = TournamentSpeedTypes.SuperTurbo).On("-Max", r => r.MoveBack(6).ReadTableSize());
                if (strokes.Current.Next('$'))
                {
                    strokes.Current.Skip(1).ReadBuyin();
                    // The name is "$", then the buy-in, then the rest of the line up to the comma.
                    // It is built before the cap below, so it keeps the original buy-in.
                    result.TableName = "$" + result.TournamentInfo.BuyIn + strokes.Current.ReadUntil(',');
                    // Buy-ins above 50 are set to null, but the currency and table number are
                    // still read.
                    if (result.TournamentInfo.BuyIn > 50)
                    {
                        result.TournamentInfo.BuyIn = null;
                    }
                    result.TournamentInfo.Currency = Currencies.Dollar;
                    strokes.Current.SkipAfter("Table ").ReadTableNumber();
                }
                else
                {
                    strokes.Current.ReadTableNameUntil(',').Skip(", Table ".Length).ReadTableNumber();
                }
            }

            // The third line gives the button seat after "Seat ".
            strokes.Next().Skip("Seat ".Length).ReadButtonSeatNumber();

            // Each consecutive line starting with "Seat " becomes one player. Binding them lets
            // later line readers match each line to its player.
            result.PlayersParseData = strokes.NextStartedWith("Seat ").ToList(a => PlayerParsed(a));
            strokes.BindPlayers(result.PlayersParseData);

            List<Card> heroPocketCards = new List<Card>();
            // Reads antes, blinds, out-of-turn posts and hero cards, and stops at the first real
            // action line.
            foreach (PlayerStrokeReader playerStroke in strokes.PlayersStrokesUntilEnd())
            {
                // An ante is read only before any small blind amount is known.
                if (!result.Ante.HasValue && !result.SBAmount.HasValue)
                {
                    playerStroke.Reader.On("ante", r => r.Skip(2).ReadDouble(x => result.Ante = x));
                }

                if (!result.SBAmount.HasValue)
                {
                    playerStroke.Reader.On("small", r =>
                    {
                        r.Skip(8).ReadSBAmount();
                        playerStroke.Player.PostedSmallBlind = true;
                    });
                }
                // The first "big" line sets the BB amount, also when no small blind was posted.
                if (!result.BBAmount.HasValue)
                {
                    playerStroke.Reader.On("big", r =>
                    {
                        r.Skip(8).ReadBBAmount();
                        playerStroke.Player.PostedBigBlind = true;
                    });
                }

                // Posts are sorted only once a big blind is known, with a 1e-6 tolerance. With SB
                // 0.5 and BB 1, a post of 1 is a BB out of turn, 0.5 is an SB, and 1.5 is both.
                // Without a small blind the SB check compares against 0.
                if (result.BBAmount.HasValue)
                {
                    playerStroke.Reader.On("posts", r =>
                    {
                        double amount = r.Skip(2).ReadDouble();
                        if (amount.IsAlmostEqual(result.BBAmount.Value, 1e-06))
                        {
                            playerStroke.Player.PostedBigBlindOutOfQueue = true;
                            return;
                        }

                        if (amount.IsAlmostEqual(result.SBAmount ?? 0d, 1e-06))
                        {
                            playerStroke.Player.PostedSmallBlindOutOfQueue = true;
                            return;
                        }

                        if (amount.IsAlmostEqual(result.BBAmount.Value + (result.SBAmount ?? 0d), 1e-06))
                        {
                            playerStroke.Player.PostedBigBlindOutOfQueue = true;
                            playerStroke.Player.PostedSmallBlindOutOfQueue = true;
                        }
                    }).On("received card: [", r =>
                    {
                        // Each "received card" line adds one card, reading "10" as a digit, and
                        // marks that player as hero; lines without a readable card are ignored.
                        Card card = playerStroke.Reader.ReadCardTenAsDigit();
                        if (card == null)
                        {
                            return;
                        }

                        heroPocketCards.Add(card);
                        playerStroke.Player.IsHero = true;
                        result.HeroName = playerStroke.Player.Nickname;
                    });
                }
                // A fold, raise, call, check or allin ends the blind phase. ReturnOnStart rewinds
                // the line so the action loop reads it again.
                if (playerStroke.Skip(1).Reader.Next("folds") || playerStroke.Reader.Next("raises") || playerStroke.Reader.Next("calls") || playerStroke.Reader.Next("checks") || playerStroke.Reader.Next("allin"))
                {
                    // If no big blind has been seen yet, the amount of an all-in is used as the
                    // big blind.
                    if (!result.BBAmount.HasValue && playerStroke.Reader.Next("allin"))
                    {
                        result.BBAmount = playerStroke.Reader.Skip(5).ReadDouble();
                        playerStroke.Player.PostedBigBlind = true;
                    }
                    else
                    {
                        playerStroke.Reader.ReturnOnStart();
                        break;
                    }
                }
            }

            if (heroPocketCards.Count >= 2)//sometimes hand in unfinished so hero didn't receive pocket cards
            {
                // Cards are added only together with setting IsHero, so First always finds a
                // player here.
                result.PlayersParseData.First(x => x.IsHero).PocketCards = new PocketCards(heroPocketCards);
            }

            // Actions go into whichever street streetData points to. The board callbacks below
            // replace it, so each later action goes to the latest street.
            StreetParsedData streetData = new StreetParsedData {Street = Streets.Preflop};
            result.StreetsParseData.Add(streetData);

            strokes.OnStartsWith("Uncalled bet", r =>
            {
                // The amount starts after 13 characters and the player name 14 characters further
                // on; if no seated player matches, the returned bet is dropped.
                r.Current.Skip(13).ReadDouble(x =>
                {
                    PlayerParsedData player = r.Current.Skip(14).ReadPlayer(strokes.PlayersSorted);
                    if (player == null)
                    {
                        return;
                    }

                    player.ReturnedBet = x;
                });
            });
         
            //street cards
            strokes.OnStartsWith("*** F", r =>
            {
                // Board cards are read up to ']' with spaces removed and "10" written as "T". The
                // turn handler is set up only after a flop line, and the river handler only after
                // a turn line.
                streetData = result.AddNextStreet(r.Current.Skip(15).ReadUntil(']').Remove(" ").Replace("10","T"));

                strokes.OnStartsWith("*** T", r1 =>
                {
                    // After the fixed skip, SkipAfter('[') moves to the next bracketed group, so
                    // only the cards inside it are read.
                    streetData = result.AddNextStreet(r1.Current.Skip(15).SkipAfter('[').ReadUntil(']').Remove(" ").Replace("10", "T"));

                    strokes.OnStartsWith("*** R", r2 =>
                    {
                        streetData = result.AddNextStreet(r2.Current.Skip(16).SkipAfter('[').ReadUntil(']').Remove(" ").Replace("10", "T"));
                    });
                });
            });
         
            // Action lines are read until a line starting with "----". Lines with neither an
            // all-in flag nor an action type are dropped.
            foreach (ActionStrokeReader asr in strokes.ActionStrokesUntil(r => r.Next(@"----")))
            {
                ActionParsedData action = ParseAction(asr);
                if (action == null || !(action.IsAllin.HasValue && action.IsAllin.Value || action.Type.HasValue))
                {
                    continue;
                }
                streetData.AddAction(action);
            }

            // The line after the separator holds the rake, read after its second space-separated
            // token.
            strokes.Next().Skip(5).SkipAfter(' ').ReadRakeAfter(' ');
            
            foreach (PlayerStrokeReader playerStroke in strokes.PlayersStrokesUntilEnd())
            {
                playerStroke.Reader.On('[', r =>
                {
                    // Cards shown in brackets are stored as the player's pocket cards when
                    // TryParse succeeds.
                    playerStroke.Player.PocketCards = PocketCards.TryParse(r.ReadUntil(']').Remove(" ").Replace("10", "T"));
                });

                playerStroke.ReadPotWonAtSdAfter(@"Collects:");

                // "Loses:" is stored as a negative amount won and "Wins:" as a positive one.
                if (playerStroke.Reader.ContainsNext(@"Loses:"))
                {
                    playerStroke.Player.AmountWon = -playerStroke.Reader.SkipAfter(':').ReadDouble();
                }
                else if (playerStroke.Reader.ContainsNext(@"Wins:"))
                {
                    playerStroke.Player.AmountWon = playerStroke.Reader.SkipAfter(':').ReadDouble();
                }
            }
            
            return result;
        }

        private PlayerParsedData PlayerParsed(StringReader r1, bool isBind = true)
        {
            return new PlayerSeatReader().ReadPlayerOnSeat(r1, isBind);
        }
        
        /// <summary>
        /// Returns null when the line is neither an all-in nor a known action type. With isBind
        /// false it returns before reading any amount, which LightParse relies on. Folds and checks
        /// never get an amount; all-ins, calls and raises take the number after '('.
        /// </summary>
        private ActionParsedData ParseAction(ActionStrokeReader actionStroke, bool isBind = true)
        {
            if (actionStroke.Reader.Skip(1).Next("allin"))
            {
                actionStroke.Action.IsAllin = true;
            }
            else
            {
                actionStroke.Action.IsAllin = false;
                
                actionStroke.ReadActionType();
                ActionTypes? actionType = actionStroke.Action.Type;
                if (!actionType.HasValue)
                {
                    return null;
                }
            }

            if (!isBind)
            {
                return actionStroke.Action;
            }

            if (!actionStroke.Action.IsAllin.Value && actionStroke.Action.Type.Value.IsFoldOrCheck())
            {
                return actionStroke.Action;
            }

            actionStroke.Action.Amount = actionStroke.Reader.SkipAfter('(').ReadDouble();
            return actionStroke.Action;
        }

        /// <summary>
        /// The parser keeps no fields, so a new instance is a full copy.
        /// </summary>
        public IHHParser Clone()
        {
            return new WPNParser();
        }

        public HandLightParseResult LightParse(StringBuilder hh, List<string> strks)
        {
            HandLightParseResult result = new HandLightParseResult(Rooms.WinningPokerNetwork, hh);
            WPNStrokesReader strokes = new WPNStrokesReader(strks);

            // Skipping 17 characters passes the "Game started at: " prefix. ReadLong().Value
            // throws if no game number can be read.
            result.DatePlayed = strokes.First.Skip(17).ReadDateTime("yyyy/MM/dd H:mm:ss");
            result.GameNumber = strokes.Next().Skip(9).ReadLong().Value;

            List<PlayerParsedData> playerDatas = strokes.MoveNext().NextStartedWith("Seat ").ToList(r => PlayerParsed(r, false));
            strokes.BindPlayers(playerDatas);
            
            // Before the action lines it skips two lines plus two lines per seated player. Actions
            // are then read until a line starting with "***" or "---", and lines that cannot be
            // parsed are dropped.
            result.PlayersParseData = ParseHhHelper.GetPlayerLightParseData(strokes.Skip(2 + playerDatas.Count * 2).ActionStrokesUntil(r => r.Next("***") || r.Next("---")).Select(r => ParseAction(r, false)).NotNull().ToList());
            return result;
        }

        #endregion
    }
}
