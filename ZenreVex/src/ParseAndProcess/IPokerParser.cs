using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Parses one iPoker XML hand: a &lt;game&gt; element, alone or inside its &lt;session&gt; with the
    /// session's &lt;general&gt; (nickname, currency, tablename, tournamentcode). Raise sums are what the
    /// player adds; they are stored as "raise to" totals, and untyped all-ins are left to Hand.Process.
    /// </summary>
    public class IPokerParser : IHHParser
    {
        public bool CanParse(StringBuilder hh, List<string> strokes)
            => strokes.Take(3).Any(x => x.TrimStart().StartsWith("<session") || x.TrimStart().StartsWith("<game ") || x.TrimStart().StartsWith("<?xml"))
               && hh.ToString().Contains("<game ");

        public HandParseResult Parse(StringBuilder hh, List<string> strokes)
        {
            var result = new HandParseResult(Rooms.IPoker, hh);
            var (session, game) = Read(hh);

            result.GameNumber = long.Parse(game.Attribute("gamecode").Value);
            result.DatePlayed = ReadDate(game);
            result.HeroName = session?.Element("nickname")?.Value;
            result.TableName = session?.Element("tablename")?.Value;
            var gameType = session?.Element("gametype")?.Value ?? "";
            result.IsOmaha = gameType.Contains("Omaha");
            result.IsLimit = gameType.Contains(" FL") || gameType.Contains(" L ");
            result.IsPotLimit = gameType.Contains(" PL");
            var tournamentCode = session?.Element("tournamentcode")?.Value;
            result.IsTourney = !string.IsNullOrEmpty(tournamentCode);
            if (result.IsTourney == true)
            {
                result.TournamentInfo.TournamentId = int.TryParse(tournamentCode, out var id) ? id : (int?)null;
                // "€10 + €1": the buy-in before the '+', the rake after it.
                var buyIn = session.Element("buyin")?.Value?.Split('+');
                result.TournamentInfo.BuyIn = ReadAmount(buyIn?[0]);
                result.TournamentInfo.Rake = buyIn?.Length > 1 ? ReadAmount(buyIn[1]) : null;
            }
            else
                result.Currency = ToCurrency(session?.Element("currency")?.Value);

            foreach (var p in game.Element("general").Element("players").Elements("player"))
            {
                var player = new PlayerParsedData
                {
                    SeatNmb = int.Parse(p.Attribute("seat").Value),
                    Nickname = p.Attribute("name").Value,
                    Stacksize = ReadAmount(p.Attribute("chips")?.Value) ?? 0,
                    PotWonAtSd = ReadAmount(p.Attribute("win")?.Value) ?? 0,
                    IsHero = p.Attribute("name").Value == result.HeroName
                };
                if (p.Attribute("dealer")?.Value == "1")
                    result.ButtonSeatNmb = player.SeatNmb;
                result.PlayersParseData.Add(player);
            }
            if (result.PlayersParseData.All(x => !x.IsHero))
                result.HeroName = null;

            StreetParsedData street = null;
            // What each player has put in on the current street, blinds included.
            var bets = new Dictionary<string, double>();
            foreach (var round in game.Elements("round"))
            {
                foreach (var cards in round.Elements("cards"))
                {
                    var type = cards.Attribute("type")?.Value;
                    if (type == "Pocket")
                    {
                        var player = result.PlayersParseData.FirstOrDefault(x => x.Nickname == cards.Attribute("player")?.Value);
                        var pocket = ReadCards(cards.Value);
                        if (player != null && pocket != null && pocket.Length == 4)
                            player.PocketCards = new PocketCards(pocket);
                    }
                    else if (street != null)
                    {
                        street = result.AddNextStreet(ReadCards(cards.Value));
                        bets.Clear();
                    }
                }
                if (round.Attribute("no").Value == "1" && street == null)
                {
                    street = new StreetParsedData { Street = Streets.Preflop };
                    result.StreetsParseData.Add(street);
                }

                foreach (var a in round.Elements("action"))
                {
                    var nickname = a.Attribute("player").Value;
                    var sum = ReadAmount(a.Attribute("sum")?.Value) ?? 0;
                    var player = result.PlayersParseData.First(x => x.Nickname == nickname);
                    bets.TryGetValue(nickname, out var bet);
                    switch (a.Attribute("type").Value)
                    {
                        case "1":
                            if (result.SBAmount == null) { result.SBAmount = sum; player.PostedSmallBlind = true; }
                            else player.PostedSmallBlindOutOfQueue = true;
                            break;
                        case "2":
                            if (result.BBAmount == null) { result.BBAmount = sum; player.PostedBigBlind = true; }
                            else player.PostedBigBlindOutOfQueue = true;
                            break;
                        case "15":
                            result.Ante = result.Ante ?? sum;
                            break;
                        default:
                            var action = ReadAction(a.Attribute("type").Value, nickname, sum, bet);
                            if (action != null)
                                street?.AddAction(action);
                            break;
                    }
                    bets[nickname] = (bet + sum).RoundDeviation();
                }
            }
            return result;
        }

        public HandLightParseResult LightParse(StringBuilder hh, List<string> strokes)
        {
            var (_, game) = Read(hh);
            var result = new HandLightParseResult(Rooms.IPoker, hh)
            {
                GameNumber = long.Parse(game.Attribute("gamecode").Value),
                DatePlayed = ReadDate(game)
            };
            var preflop = game.Elements("round").FirstOrDefault(x => x.Attribute("no")?.Value == "1");
            var actions = preflop?.Elements("action").Select(a => ReadAction(a.Attribute("type").Value, a.Attribute("player").Value, 0, 0)).Where(x => x != null).ToList();
            result.PlayersParseData = ParseHhHelper.GetPlayerLightParseData(actions ?? new List<ActionParsedData>());
            return result;
        }

        public IHHParser Clone() => new IPokerParser();

        private static (XElement session, XElement game) Read(StringBuilder hh)
        {
            var root = XDocument.Parse(hh.ToString()).Root;
            var game = root.Name == "game" ? root : root.Descendants("game").First();
            return (root.Name == "session" ? root.Element("general") : null, game);
        }

        private static DateTime? ReadDate(XElement game)
        {
            var text = game.Element("general")?.Element("startdate")?.Value;
            return DateTime.TryParseExact(text, new[] { "yyyy-MM-dd HH:mm:ss", "dd-MM-yyyy HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : (DateTime?)null;
        }

        private static ActionParsedData ReadAction(string type, string nickname, double sum, double bet)
        {
            var action = new ActionParsedData { Nickname = nickname, Amount = sum };
            switch (type)
            {
                case "0": action.Type = ActionTypes.Fold; break;
                case "3": action.Type = ActionTypes.Call; break;
                case "4": action.Type = ActionTypes.Check; break;
                case "5": action.Type = ActionTypes.Bet; break;
                case "23": action.Type = ActionTypes.Raise; action.Amount = (bet + sum).RoundDeviation(); break;
                case "7": action.IsAllin = true; break;
                default: return null;
            }
            return action;
        }

        /// <summary>
        /// "€1,234.50", "$0.02" or "0,02" to a number; null for no text.
        /// </summary>
        private static double? ReadAmount(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            var number = new string(text.Where(c => char.IsDigit(c) || c == '.' || c == ',').ToArray());
            number = number.Contains('.') ? number.Replace(",", "") : number.Replace(',', '.');
            return double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : (double?)null;
        }

        private static Currencies? ToCurrency(string code)
        {
            switch (code)
            {
                case "USD": return Currencies.Dollar;
                case "EUR": return Currencies.Euro;
                case "GBP": return Currencies.Pound;
                default: return null;
            }
        }

        /// <summary>
        /// "H7 C10 DA" (suit letter, then rank) to "7hTcAd"; null when a card is hidden ("X").
        /// </summary>
        private static string ReadCards(string text)
        {
            var res = new StringBuilder();
            foreach (var card in text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (card.Length < 2)
                    return null;
                var rank = card.Substring(1) == "10" ? "T" : card.Substring(1);
                res.Append(rank).Append(char.ToLowerInvariant(card[0]));
            }
            return res.ToString();
        }
    }
}
