/*
 * Parses a text hand history for Rooms.Pacific into a HandParseResult by walking its lines in
 * order through one strokes reader. It reads the header (game number, limit or Omaha, currency,
 * date), then either the tournament line or the cash table line, then the button seat, the seated
 * players, blind and ante posts, the hero's hole cards, board cards per street, street actions and
 * the summary with shown cards and winnings. LightParse makes a shorter pass that keeps the game
 * number, date, seats and action types to build per-player light data. The order of calls matters,
 * because each step reads from wherever the previous one left the current line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PacificParser : IHHParser
    {
        private const string DateTimeFormat = "dd MM yyyy H:mm:ss";
        public bool CanParse(StringBuilder hh, List<string> strokes)
        {
            // Accepts a first line that holds the game header, but rejects one that starts with
            // the starred form of that header.
            return strokes[0].Contains("Hand History for G") && !strokes[0].StartsWith("***** Hand His");
        }

        public HandParseResult Parse(StringBuilder hh, List<string> ss)
        {
            HandParseResult result = new HandParseResult(Rooms.Pacific, hh);
            var strokes = new PacificStrokesReader(ss, result);

            // IsZoom is true when "Snap" appears within the next 40 characters of the first line.
            result.IsZoom = strokes.Current.ContainsNext("Snap", 40);
            result.GameNumber = strokes.Current.SkipAfter("for Game ").ReadLongFromCurrent(true).Value;

            //#Hand 1
            strokes.Next();

            result.IsLimit = strokes.CurrentStroke.Contains("Fix Limit");
            result.IsOmaha = strokes.CurrentStroke.Contains("Omaha");
            // The second line carries limit type, game type and currency, so all three are read
            // before the date on that same line.
            result.Currency = strokes.Current.ReadCurrencyFromStart();

            result.DatePlayed = strokes.Current.SkipAfter("***").Skip(1).ReadDateTime(DateTimeFormat);

            // A third line that starts with "Tour" marks a tournament, whose chips have no
            // currency, so Currency is cleared.
            if (strokes.Next().Stroke.StartsWith("Tour"))
            {
                result.IsTourney = true;
                result.Currency = null;
                result.TournamentInfo.TournamentId = strokes.Current.Skip(12).ReadIntFromCurrent(true);
                result.TournamentInfo.IsFreeroll = strokes.Current.Skip(1).Next("Free");

                // Freerolls have no buy-in. A '+' after the buy-in means a rake amount follows,
                // and that amount is read only for paid tournaments.
                if (!result.TournamentInfo.IsFreeroll.Value)
                    strokes.Current
                           .ReadTournamentCurrency()
                           .ReadBuyin();

                if (strokes.Current.Skip(1).Next('+'))
                {
                    if (!result.TournamentInfo.IsFreeroll.Value)
                        strokes.Current.Skip(2).ReadTournamentRake();
                }

                strokes.Current
                       .SkipAfter('#')
                       .ReadTableNumber();

                // When "Max" is present, the reader steps back 8 characters and reads the number
                // after the next space as the table size.
                if (strokes.Current.SkipAfter("Max").HasCurrent)
                {
                    strokes.Current.Index -= 8;
                    result.TableSize = strokes.Current.SkipAfter(' ').ReadIntFromCurrent(true);
                }

                result.TableName = $"ID #{result.TournamentInfo.TournamentId} Table #{result.TableNumber}";
            }
            else
            {
                // On cash tables with a seat count, the name runs from character 6 up to the space
                // before the count. Without a count it runs from character 6 up to '(' with
                // trailing spaces trimmed.
                if (strokes.Current.Skip(10).SkipAfter(" Max ").HasCurrent)
                {
                    strokes.Current.MoveBack(8).SkipAfter(' ');
                    result.TableName = strokes.CurrentStroke.Substring(6, strokes.Current.Index - 7).Trim();
                    result.TableSize = strokes.Current.ReadIntFromCurrent(true);

                }
                else
                {
                    result.TableName = strokes.Current.ReturnOnStart().Skip(6).ReadUntil('(').TrimEnd();
                }

                // Play money overrides whatever currency was read from the header.
                if (strokes.Current.ContainsNext("Play Money"))
                {
                    result.Currency = Currencies.PlayMoney;
                }
            }

            //Table ‘LE PECHEUR’ Seat #5 is the button
            strokes.Next().Skip(5).ReadButtonSeatNumber();

            //Gather Players on table
            result.PlayersParseData = strokes.MoveNext()
                .NextStartedWith("Seat ")
                .ToList(a => ReadPlayerInternal(a));

            //Bind players with strokes
            strokes.BindPlayers(result.PlayersParseData);

            // Each line before the deal is bound to a seated player. A fold there marks that
            // player as sitting out, and a line starting with 'p' is a post.
            foreach (var playerReader in strokes.PlayersStrokesUntil(r => r.Next("** Dealing")))
            {
                playerReader.Skip();

                if (playerReader.Reader.Next("folds"))
                {
                    playerReader.Player.IsSittingOut = true;
                }
                else if (playerReader.Reader.Current == 'p' /*posts*/)
                {
                    // Skips "posts" plus the space after it, which is 6 characters.
                    playerReader.Reader.Skip(1 + "posts".Length);

                    // Only the first ante, small blind and big blind seen set the hand's amounts.
                    // Once both blinds are known, further blind posts count as out-of-queue. A
                    // dead blind counts as a big blind, and also as a small blind when a '+'
                    // follows.
                    if (!result.Ante.HasValue && playerReader.Reader.Next("ante"))
                    {
                        // The amount sits inside brackets, so for "ante [0.05]" the 6 characters
                        // of "ante [" are skipped and 0.05 is read.
                        result.Ante = playerReader.Reader.Skip("ante [".Length).ReadDouble();
                    }
                    else if (!result.SBAmount.HasValue && playerReader.Reader.Next("small"))
                    {
                        result.SBAmount = playerReader.Reader.Skip("small blind [".Length).ReadDouble();
                        playerReader.Player.PostedSmallBlind = true;
                    }
                    else if (!result.BBAmount.HasValue && playerReader.Reader.Next("big"))
                    {
                        result.BBAmount = playerReader.Reader.Skip("big blind [".Length).ReadDouble();
                        playerReader.Player.PostedBigBlind = true;
                    }
                    else if (result.SBAmount.HasValue && result.BBAmount.HasValue)
                    {
                        if (playerReader.Reader.Next("big"))
                        {
                            playerReader.Player.PostedBigBlindOutOfQueue = true;
                        }
                        else if (playerReader.Reader.Next("small"))
                        {
                            playerReader.Player.PostedSmallBlindOutOfQueue = true;
                        }
                        else if (playerReader.Reader.ContainsNext("dead blind"))
                        {
                            playerReader.Player.PostedBigBlindOutOfQueue = true;
                            playerReader.Player.PostedSmallBlindOutOfQueue = playerReader.Reader.ContainsNext('+');
                        }
                    }
                }
            }

            // Sitting-out players are removed only in cash games; in tournaments they stay in the
            // player list.
            if (result.IsCash)
            {
                strokes.RemoveSitoutedPlayers();
            }

            strokes.Skip(1);

            // The hero is found among the sorted players by the name after "Dealt to " (9
            // characters), and that player gets the bracketed cards.
            if (strokes.Current.Next("Dealt to"))
            {
                strokes.Current
                    .Skip("Dealt to".Length+1)
                    .ReadHeroPlayer(strokes.PlayersSorted)
                    .PocketCards = new PocketCards(ReadPocketCardsFromHero(strokes.Current));
            }

            // Preflop is always added first. The flop, turn and river handlers are nested, so a
            // later street is looked for only inside the handler of the street before it.
            StreetParsedData streetData = new StreetParsedData
            {
                Street = Streets.Preflop,
            };
            result.StreetsParseData.Add(streetData);

            strokes.OnStartsWith("** Dealing flop **", r =>
            {
                streetData = result.AddNextStreet(ReadPocketCardsFromHero(r.Current.Skip(15)));

                strokes.OnStartsWith("** Dealing turn **", r1 =>
                {
                    streetData = result.AddNextStreet(ReadPocketCardsFromHero(r1.Current.Skip(15)));

                    strokes.OnStartsWith("** Dealing river **", r2 =>
                    {
                        streetData = result.AddNextStreet(ReadPocketCardsFromHero(r1.Current.Skip(16)));
                    });
                });
            });

            // An action line whose text equals the last added action's line, with the street
            // unchanged, is skipped so that a repeated line is not counted twice.
            ActionStrokeReader last = null;
            var lastStreet = Streets.Preflop;

            foreach (var actionReader in strokes.ActionStrokesUntil(
                r => r.Next("** Summary")))
            {
                if (lastStreet == streetData.Street &&
                    actionReader.Reader.Stroke == last?.Reader.Stroke)
                {
                    continue;
                }
                var actionParsedData = ReadAction(actionReader);

                // ReadAction returns null for unrecognised verbs, so those lines add nothing and
                // do not update the duplicate check.
                if (actionParsedData != null)
                {
                    lastStreet = streetData.Street;
                    last = actionReader;
                    streetData.AddAction(actionParsedData);
                }
            }

            //** Summary
            if (strokes.Current.Next("** Summary"))
            {
                // In the summary, "shows" or "mucks" sets cards only for players without known
                // cards, such as anyone but the hero. "collected" adds with +=, so several pots
                // won by one player are summed.
                foreach (var handReader in strokes.MoveNext().PlayersStrokesUntilEnd())
                {
                    handReader.Skip();

                    if (handReader.Reader.Next("shows") || handReader.Reader.Next("mucks"))
                    {
                        handReader.Player.PocketCards = handReader.Player.PocketCards 
                            ?? PocketCards.TryParse(ReadPocketCardsFromHero(handReader.Skip(6).Reader.Skip(1)));
                    }
                    else if (handReader.Reader.Next("collected"))
                    {
                        handReader.Player.PotWonAtSd += handReader.Reader.Skip("collected".Length+1).ReadDouble();
                    }
                }
            }

            result.CheckPlanetConverter();

            return result;
        }
        public HandLightParseResult LightParse(StringBuilder hh, List<string> ss)
        {
            HandLightParseResult lightParseResult = new HandLightParseResult(Rooms.Pacific, hh);

            StrokesReader strokes = new StrokesReader(ss);

            //#Hand 1
            lightParseResult.GameNumber = strokes.Current.SkipAfter("for Game").ReadLong().Value;

            //***2020 06 05 23:48:29
            lightParseResult.DatePlayed = strokes.Next().SkipAfter("*** ").ReadDateTime(DateTimeFormat);

            //Table 'LE PECHEUR' Seat #5 is the button
            var players = strokes.Skip(3)
                .SkipUntil(x => x.StartsWith("Seat"))
                .StartedWith("Seat ")
                .ToList(ReadPlayerLight);

            strokes.BindPlayers(players);

            // Only actions from the first dealing line up to the next "**" line are read, which is
            // the preflop street. Amounts are skipped, and unrecognised lines are dropped by
            // NotNull.
            var actions = strokes.SkipAfter(x => x.StartsWith("** Dealing"))
                .ActionStrokesUntil(r => r.Next("**"))
                .Select(ReadActionLight)
                .NotNull()
                .ToList();

            lightParseResult.PlayersParseData = ParseHhHelper.GetPlayerLightParseData(actions);

            return lightParseResult;
        }

        
        /// <summary> Чтение информации о игроке. </summary>
        /// <param name="isHero">
        /// Игрок, для которого записывается история раздач.
        /// </param>
        /// <returns>Класс игрока</returns>
        private PlayerParsedData ReadPlayer(StringReader stringReader, bool isHero = true)
        {
            return new PlayerSeatReader().ReadPlayerOnSeat(stringReader, isHero);
        }

        /// <summary>
        /// Moves past the nickname, then reads the verb. The method returns null for an unknown
        /// verb, and returns without an amount for fold, for check, or when readAmount is false.
        /// Otherwise the amount is read after the next '['.
        /// </summary>
        protected ActionParsedData ReadAction(ActionStrokeReader reader, bool readAmount = true)
        {
            reader.Reader.Skip();
            reader.ReadActionType();

            if (!reader.Action.Type.HasValue)
                return null;

            if (!readAmount || reader.Action.Type.Value.IsFoldOrCheck())
                return reader.Action;

            reader.Action.Amount = reader.Reader.SkipAfter('[').ReadDouble();

            return reader.Action;
        }

        /// <summary>
        /// When the reader already sits just past '[' it reads straight to ']'; otherwise it first
        /// seeks '['. Spaces and commas are then stripped, so "[ Ah, Kd ]" gives "AhKd".
        /// </summary>
        private string ReadPocketCardsFromHero(StringReader v)
        {
            if (v.Previous == '[')
                return v.ReadUntil(']').RemoveChar(' ').RemoveChar(',');

            return v.SkipAfter('[').ReadUntil(']').RemoveChar(' ').RemoveChar(',');
        }

        /// <summary>
        /// The parser keeps no per-hand state, so a fresh instance serves as a clone.
        /// </summary>
        public IHHParser Clone()
        {
            return new PacificParser();
        }

        /// <summary>
        /// The full parse passes isHero as true and the light parse passes false; PlayerSeatReader
        /// receives the flag unchanged.
        /// </summary>
        private PlayerParsedData ReadPlayerInternal(StringReader a)
        {
            return ReadPlayer(a);
        }

        private PlayerParsedData ReadPlayerLight(StringReader a)
        {
            return ReadPlayer(a, false);
        }

        /// <summary>
        /// Light mode reads only the action type and leaves Amount unset.
        /// </summary>
        private ActionParsedData ReadActionLight(ActionStrokeReader a)
        {
            return ReadAction(a, false);
        }
    }
}
