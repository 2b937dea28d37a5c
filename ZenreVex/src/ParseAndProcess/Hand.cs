/*
 * Turns one parsed hand history into an analysed hand. `Init` copies the parse result into
 * properties and fills defaults for missing values. `Process` then assigns positions counting back
 * from the big blind. It walks every street's actions in order while a per-player dictionary
 * tracks running stacks and bets, and stamps each action with stack, pot and raise-range figures.
 * After the walk it derives end-of-hand results: uncalled bets, final stacks, rake shares,
 * next-hand estimates, tournament places and all-in EV side pots. The static factories parse and
 * then process, some returning null on failure; the remaining public methods read or trim the
 * `StreetDatas` and `Players` that processing leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
	{
		#region --- Fields ---

		/// <summary>
		/// Filled once per player during `Process`, keyed by nickname. `Add` throws on a repeated
		/// nickname. A value is true for the configured hero or when the reg helper reports the
		/// player as a reg.
		/// </summary>
		[Initial]
		[Converter(typeof(DictionaryLogConverter<string, bool>))]
		public Dictionary<string, bool> DicNickname_IsReg = new Dictionary<string, bool>();

		/// <summary>
		/// Players are appended in the order their folds appear in the action walk.
		/// </summary>
		[Dynamic]
		[Converter(typeof(ListLogConverter))]
		public List<PlayerInHand> FoldedPlayers = new List<PlayerInHand>();

		/// <summary>
		/// Both helpers are created in the static constructor. `RegHelper` is the fallback the
		/// factories use whenever no reg helper is passed in.
		/// </summary>
		private static readonly ParseHelper ParseHelper;
		private static readonly IRegHelper RegHelper;

		#endregion

		#region --- Properties ---

		/// <summary>
		/// When this is null or carries no rake, `Process` derives the rake as total effective
		/// investment minus total pot won.
		/// </summary>
		[LogIgnore]
		public HandParseResult ParseResult { get; set; }

		[Initial]
		public Rooms Room { get; set; }

		/// <summary>
		/// Counted in `Process`: every player in a tournament, and only players not sitting out
		/// otherwise. It serves as the table size for in-position checks.
		/// </summary>
		[Dynamic]
		public int ActivePlayersCount { get; set; }

		/// <summary>
		/// For tournaments this counts players who end with chips or who rebought; otherwise it is
		/// the full player count.
		/// </summary>
		public int EstimatedActivePlayersCountInNextHand { get; set; }

		[Initial]
		public Currencies Currency { get; set; }

		[Initial]
		public double Ante { get; set; }

		/// <summary>
		/// `Process` rejects a hand whose value is almost zero, because every "InBB" figure divides
		/// by it.
		/// </summary>
		[Initial]
		public double BBAmount { get; set; }

		/// <summary>
		/// Built by appending each street's card abbreviations in street order. The side-pot code
		/// later cuts it to `street value × 2` characters, so it relies on two-character
		/// abbreviations.
		/// </summary>
		[Dynamic]
		public string Board { get; set; }

		/// <summary>
		/// Defaults to 0 when the parse lacks it. It locates the big blind only when no player is
		/// flagged as having posted the big blind first.
		/// </summary>
		[Initial]
		public int ButtonSeatNmb { get; set; }

		/// <summary>
		/// `Init` sets 20 big blinds. `Process` keeps that only for cap games and uses
		/// `double.MaxValue` otherwise, so every `Math.Min` against it leaves stacks unchanged.
		/// </summary>
		[Initial]
		public double CapAmount { get; set; }

		[Initial]
		public double Chipsum { get; set; }

		[Initial]
		public DateTime DatePlayed { get; set; }

		[Final]
		public double FinalPotSizeInBB { get; set; }

		[Final]
		public double FinalPotSize { get; set; }

		[Initial]
		public long GameNumber { get; set; }

		/// <summary>
		/// Reads through `GameTypeOption`; `Process` refuses to run when that option is null.
		/// </summary>
		[Initial]
		public GameType GameType { get { return GameTypeOption.GameType;} }

		[Initial]
		public GameTypeOption GameTypeOption { get; set; }

		/// <summary>
		/// Raw hand-history text. `CloneByParsingHh` re-parses it to build a fresh hand.
		/// </summary>
		[LogIgnore]
		public System.Text.StringBuilder HH { get; set; }

		[LogIgnore]
		public string HHString => HH?.ToString();

		[Initial]
		public bool HasHero { get; set; }

		[Initial]
		public bool HasKnownCards { get; set; }

		[Dynamic]
		public bool HasShowDown { get; set; }

		[Initial]
		public PlayerInHand HeroPlayer { get; set; }

		[Initial]
		public Positions HeroPosition { get; set; }

		[Initial]
		public string Heroname { get; set; }

		[Final]
		public Positions HerosPositionInNextHand { get; set; }

		[Initial]
		public int IdInDatabase { get; set; }

		[Initial]
		public bool IsCap { get; set; }

		[Initial]
		public bool IsDynamic { get; set; }

		[Initial]
		public bool IsPartial { get; set; }

		[Initial]
		public bool IsLimit { get; set; }

		[Initial]
		public bool IsPotLimit { get; set; }

		[Initial]
		public bool IsOmaha { get; set; }

		[Initial]
		public bool IsTourney { get; set; }

		[Initial]
		public bool IsZoom { get; set; }

		[Dynamic]
		public ActionInHand LastAction { get; set; }

		[Dynamic]
		public Streets LastStreet { get; set; }

		[Dynamic]
		public Streets LastStreetWithAction { get; set; }

		/// <summary>
		/// Forced money per hand: every player's ante plus both blinds. For example, 6 players with
		/// ante 0.1, big blind 1 and small blind 0.5 give 0.6 + 1 + 0.5 = 2.1.
		/// </summary>
		[Initial]
		public double M { get; set; }

		[Converter(typeof(ListLogConverter))]
		[Initial]
		public List<PlayerInHand> Players { get; set; }

		[Initial]
		public double SBAmount { get; set; }

		/// <summary>
		/// Limit games use it as the big-bet size, for example 2 when the big blind is 1.
		/// </summary>
		[Initial]
		public double BigBetAmount { get { return 2*BBAmount; } }

		[LogIgnore]
		public List<StreetData> StreetDatas { get; set; }

		[Initial]
		public IntPtr TableHwnd { get; set; }

		[Initial]
		public string TableName { get; set; }

		[Initial]
		public int TableSize { get; set; }

		[Initial]
		public string TableTitle { get; set; }

		[Dynamic]
		public bool SomebodyDidVip { get; set; }

		[Dynamic]
		public bool IsInInitialState { get; set; }

		public bool IsStartupDynamicHand { get; set; }

		[Final]
		public int EstimatedPlayersCountInNextHand { get; set; }

		[Initial]
		public bool SomebodyPostedBbOutOfQueue { get; set; }

		[Initial]
		public PlayerInHand PlayerOnBB { get; set; }

		[Initial]
		public bool IsFishOnBb { get; set; }

		[Initial]
		public bool IsFishOnSb { get; set; }

		/// <summary>
		/// Taken from the room's configured hero name, or `HeroPlayer` when no name is configured.
		/// It is null when the configured name matches no player.
		/// </summary>
		[Initial]
		public PlayerInHand HeroPlayerByConfig { get; set; }

		[Dynamic]
		public int PlayersLeftCount { get; set; }

		/// <summary>
		/// Set when `RemoveSitoutedPlayers` drops the hero for sitting out.
		/// </summary>
		[Initial]
		public PlayerInHand HeroPlayerSitOuted { get; set; }

		[Initial]
		public SideSoftware SideSoftware { get; set; }

		/// <summary>
		/// The player with the largest `Position` value, which under the bit mapping in `Process`
		/// is the seat right after the big blind.
		/// </summary>
		[Initial]
		public PlayerInHand FirstPlayerToAct { get; set; }

		[Final]
		public bool HasAllinComparison { get; set; }

		[Final]
		public double Rake { get; set; }

		[Final]
		public bool ContainsRunItTwice { get; set; }

		[Final]
		public HandTournamentInfo TournamentInfo { get; set; }

		[Initial]
		public int? TableNumber { get; set; }

		/// <summary>
		/// Position of the first raise on any street; once set it is never overwritten.
		/// </summary>
		[Dynamic]
		public Positions? PositionOfFirstRaiser { get; set; }

		#region --- Helpers ---

		/// <summary>
		/// True only for a three-handed PokerStars tournament table.
		/// </summary>
		public bool IsSpinNGo => (Room == Rooms.PokerStars && (TableSize == 3) && IsTourney);

		#endregion

		#region --- Dynamic Tables ---

		public DynamicMessagesSequence DynamicMessage { get; set; }

		#endregion

		#region --- Additional properties ---

		public bool IsProcessed { get; set; }

		[Initial]
		public bool IsAnonimousTable { get; set; }

		[Initial]
		public HhConverters? Converter { get; set; }

		[Initial]
		public Rooms HhFormatRoom { get; set; }

		#endregion

		#endregion
		#region --- Constructors ---

		/// <summary>
		/// Copies the parse result and replaces each missing nullable with a default. A named hero
		/// must be among the parsed players, otherwise `First` throws.
		/// </summary>
		private void Init(HandParseResult a)
		{
			Room = a.Room;
			HH = a.Hh;
			DatePlayed = a.DatePlayed ?? DateTime.Now;
			GameNumber = a.GameNumber;
			SBAmount = a.SBAmount ?? 0;
			BBAmount = a.BBAmount ?? 0;
			Ante = a.Ante ?? 0;
			// Tournaments always count in chips. Cash hands with an unknown or missing currency
			// fall back to USD.
			Currency = a.IsTourney == true ? Currencies.Chips : a.Currency == null || a.Currency == Currencies.Unknown ? Currencies.USD : a.Currency.Value;
			// `EstimateTableSize` supplies a size when the parse has none. `TournamentInfo` below
			// still receives the raw, possibly null, size.
			TableSize = a.TableSize ?? EstimateTableSize(a);
			TableName = a.TableName;
			Heroname = a.HeroName;
			IsTourney = a.IsTourney ?? false;
			IsOmaha = a.IsOmaha ?? false;
			IsLimit = a.IsLimit ?? false;
			IsZoom = a.IsZoom ?? false;
			IsCap = a.IsCap ?? false;
			IsPotLimit = a.IsPotLimit ?? false;
			ButtonSeatNmb = a.ButtonSeatNmb ?? 0;
			IsAnonimousTable = a.IsAnonimousTable ?? false;
			ContainsRunItTwice = a.ContainsRunItTwice ?? false;
			TournamentInfo = HandTournamentInfo.FromParsedData(a.TournamentInfo, a.TableSize);
			TableNumber = a.TableNumber;
			CapAmount = BBAmount * 20;

			Players = a.PlayersParseData.ToList(x => PlayerInHand.FromParsedData(x));
			StreetDatas = a.StreetsParseData.ToList(x => StreetData.FromParsedData(x));
			Converter = a.Converter;
			HhFormatRoom = a.HhFormatRoom;
			HasHero = a.HeroName != null;
			Heroname = a.HeroName;
			if(HasHero)
				HeroPlayer = Players.First(x => x.Nickname == Heroname);
		}
		#endregion

		#region --- Public methods ---

		/// <summary>
		/// Runs once per instance and returns the same object. Any failure other than
		/// `LoadingBaseStatsException` is logged and rethrown wrapped in `HandProcessingException`.
		/// </summary>
		public Hand Process(IRegHelper iRegHelper)
		{
			if (iRegHelper == null)
				throw new ArgumentNullException("iRegHelper");

			if (IsProcessed)
				throw new InvalidOperationException("Hand is already processed");

			// Set before the try, so a run that fails still marks the hand processed and any later
			// call throws.
			IsProcessed = true;

			try
			{
				// A hand with exactly one player is rejected here.
				if (Players.Count == 1)
					throw new InvalidOperationException("Players.Count == 1");

				if (GameTypeOption == null)
					throw new InvalidOperationException("GameTypeOption is null");

				if (BBAmount.IsAlmostZero())
					throw new InvalidOperationException("BBAmount is zero");

				// Only non-dynamic hands get their played time shifted for the room.
				if (!IsDynamic)
				{
					// ReSharper disable once PossibleInvalidOperationException
					DatePlayed = TimeShiftHelper.GetShifted(DatePlayed, Room);
				}

				M = (Players.Count * Ante + BBAmount + SBAmount).RoundDeviation();
				// Cap games cap effective stacks at 20 big blinds; other games are effectively
				// uncapped.
				CapAmount = (IsCap ? BBAmount * 20 : double.MaxValue).RoundDeviation();

				// Sitting-out players are dropped only in cash games. Tournament sitters stay
				// seated and are still counted as active.
				if (!IsTourney)
					RemoveSitoutedPlayers();

				// For complete cash hands in PartyPoker or Winamax format, players who posted no
				// blind and never act on the first street are removed before positions are
				// assigned.
				if (!IsDynamic && !IsPartial && !IsTourney)
				{
					if (StreetDatas != null && StreetDatas.Count > 0)
					{
						if (HhFormatRoom == Rooms.PartyPoker || HhFormatRoom == Rooms.Winamax)
						{
							Players.RemoveAll(x =>
							{
								if (x.PostedBigBlindFirst || x.PostedSmallBlindFirst)
									return false;
								foreach (var action in StreetDatas.First().Actions)
								{
									if (action.Nickname == x.Nickname)
										return false;
								}
								return true;
							});
						}
					}
				}

				// Orders players by seat number, so list index follows seating for the position
				// arithmetic below.
				Players.Sort(new ComparerLamda<PlayerInHand>(x=>x.SeatNmb, x=>x.SeatNmb.GetHashCode(), true));

				// Positions are assigned for every non-dynamic hand and for all PartyPoker-format
				// hands.
				if (!IsDynamic || HhFormatRoom == Rooms.PartyPoker)
				{
					// The big blind is the player flagged as posting it first. Otherwise it is two
					// seats after the button, or one seat heads-up, wrapping around. For example,
					// with 6 players and the button at index 4, the big blind is at index 6 - 6 =
					// 0.
					int index = Players.IndexOf(it => it.PostedBigBlindFirst);
					if (index == -1)
					{
						int buttonIndex = Players.IndexOf(x => x.SeatNmb == ButtonSeatNmb);
						int bbIndex = Players.Count > 2 ? buttonIndex + 2 : buttonIndex + 1;
						if (bbIndex >= Players.Count)
							bbIndex -= Players.Count;
						index = bbIndex;
					}

					if (index == -1)
						throw new InvalidOperationException("Can't find BB position");

					for (int i = 0; i < Players.Count; i++)
					{
						var it = Players[i];
						it.PositionIndex = i;
						// The distance counted backwards from the big blind becomes a bit shift.
						// With 6 players and the big blind at index 2: index 2 gets 1, index 1
						// gets 2, index 0 gets 4, then wrapping, index 5 gets 8, index 4 gets 16
						// and index 3 gets 32. A larger value therefore acts earlier preflop.
						it.Position = (Positions)(index - i >= 0 ? 1 << (index - i) : 1 << (Players.Count + index - i));

						// PartyPoker tournament histories get their blind flags from the computed
						// positions rather than from posts.
						if (HhFormatRoom == Rooms.PartyPoker && IsTourney)
						{
							if (it.Position == Positions.BB)
							{
								Players[i].PostedBigBlindFirst = true;
							}
							else if (it.Position == Positions.SB)
							{
								Players[i].PostedSmallBlindFirst = true;
							}
						}
					}
				}

				var heronameInConfig = ConfigRooms.I.GetHeroname(Room);
				HeroPlayerByConfig = string.IsNullOrWhiteSpace(heronameInConfig)
				? HeroPlayer
				: Players.FirstOrDefault(x => x.Nickname == heronameInConfig);
				// Running per-player state for players still in the hand. Folds remove entries, so
				// its `Count` is the number of players left at any moment.
				Dictionary<string, CurrentActionData> curData = new Dictionary<string, CurrentActionData>();
				// Positions of players not yet folded, used for the in-position checks on each
				// action.
				List<Positions> positionsAtTable = new List<Positions>();

				foreach (var it in Players)
				{
					double investmentInHand = 0;

					if (it.IsCardsKnown)
					{
						HasKnownCards = true;
					}

					// Only the big blind and a small blind that posted first carry a blind in
					// their opening investment.
					switch (it.Position)
					{
						case Positions.SB:
							investmentInHand = it.PostedSmallBlindFirst ? SBAmount : 0;
							break;
						case Positions.BB:
							investmentInHand = BBAmount;
							break;
					}

					// Every player also antes, and out-of-queue blinds come on top. For example, a
					// big blind with blind 1, ante 0.1 and stack 100 invests 1.1 and starts with
					// stack 98.9, bet 1 and street stack 99.9.
					investmentInHand = (investmentInHand + Ante).RoundDeviation();

					if (it.PostedBigBlindOutOfQueue)
						investmentInHand += BBAmount;
					if (it.PostedSmallBlindOutOfQueue)
						investmentInHand += SBAmount;

					curData.Add(it.Nickname, new CurrentActionData()
					{
						Player = it,
						Stacksize = (it.InitialStacksize - investmentInHand).RoundDeviation(),
						BetAmount = (investmentInHand - Ante - (it.PostedSmallBlindOutOfQueue ? SBAmount : 0)).RoundDeviation(),
						InitialStacksizeOnStreet = (it.InitialStacksize - Ante).RoundDeviation()
					});

					it.InvestmentInHand = investmentInHand;

					if (it.IsCardsKnown)
						it.PreflopCardsNmb = it.PocketCards.GetPreflopCellNmb();
					it.ActionStamps = new Dictionary<Streets, string>();
					it.IsHero = it.Nickname == Heroname;

					if (it.IsHero)
					{
						HeroPosition = it.Position;
						HerosPositionInNextHand = it.Position.GetNextPosition(Players.Count);
					}

					// `Add` throws if two players share a nickname.
					DicNickname_IsReg.Add(it.Nickname, iRegHelper != null && (it == HeroPlayerByConfig || iRegHelper.IsReg(it.Nickname, Room, GameTypeOption)));
					// Placeholder values; the action walk overwrites them with the streets the
					// player really reached and acted on.
					it.LastActionStreet = Streets.River;
					it.LastSeenStreet = Streets.Preflop;

					// Set player on BB if we found it
					if (it.PostedBigBlindOutOfQueue)
						SomebodyPostedBbOutOfQueue = true;
					if (it.Position == Positions.BB)
						PlayerOnBB = it;

					if (HhFormatRoom == Rooms.Winamax)
					{
						if (it.PostedSmallBlindFirst && it.Position != Positions.SB)
							it.InvestmentInHand += SBAmount; // fixing SB->BB order in Winamax hhs
					}

					positionsAtTable.Add(it.Position);
					it.InitialStacksizeInBB = (it.InitialStacksize / BBAmount).RoundDeviation();
					it.InitialStacksizeInM = (it.InitialStacksize / M).RoundDeviation();
					// Tournament players count as active even when sitting out.
					if (!it.IsSittingOut || IsTourney)
						ActivePlayersCount++;
					Chipsum += it.InitialStacksize;
				}

				FirstPlayerToAct = Players.WithMaxValue(p => p.Position);
				FirstPlayerToAct.IsFirstToActInHand = true;

				// `amount` is the running pot, starting from the forced money `M`.
				// `amountWithRake` accumulates one street's money for the rake estimate and is
				// reset after each street.
				var amount = M;
				var amountWithRake = M;
				// Nicknames that have made a non-fold action and have not folded since.
				var playersInHand = new HashSet<string>();
				// Each player's actions in order, used to link a player's previous action to their
				// next one.
				var playersActions = new Dictionary<string, List<ActionInHand>>();

				// A hand with no streets, or an empty first street, is treated as untouched.
				IsInInitialState = StreetDatas.Count == 0 || StreetDatas[0].Actions.Count == 0;

				bool heroInHand = HasHero;
				bool heroByConfigInHand = HeroPlayerByConfig != null;

				// Preflop raise levels: the first raise is the open, the second the 3-bet, and any
				// later raise sets the 4-bet flag.
				bool preflopRaiseHappened = false;
				bool preflop3betHappened = false;
				bool preflop4betHappened = false;

				foreach (var streetData in StreetDatas)
				{
					LastStreet = streetData.Street;

					if (streetData.BoardCards != null)
						Board += streetData.BoardCards.AggregateToStr(x => x.Abbreviation, null);

					// Exactly two players left when the flop is reached marks both as heads-up on
					// the flop.
					if (streetData.Street == Streets.Flop && curData.Count == 2)
						curData.ForEach(x => x.Value.Player.WasHuOnFlop = true);

					// Every player still in the hand is marked as having seen this postflop
					// street.
					if (streetData.Street != Streets.Preflop)
						curData.ForEach(kv => kv.Value.Player.LastSeenStreet = streetData.Street);

					// A street without actions, such as a run-out after all-ins or a dynamic hand
					// waiting for input.
					if (streetData.Actions.Count == 0)
					{
						if (IsDynamic && streetData.Street != Streets.Preflop)
						{
							var prevStreetData = StreetDatas.PreviousTo(streetData);
							if (prevStreetData.Actions.Count > 0)
							{
								// In dynamic hands, the previous street's last action records who
								// acts next: the unfolded player with the largest `DistanceToBtn`
								// value.
								prevStreetData.Actions.Last().NextPlayerToAct = Players.Where(x => !x.IsFolded).WithMaxValue(x => x.Position.DistanceToBtn());
							}
						}

						if (streetData.Street != Streets.Preflop && !IsDynamic)
						{
							// For static hands, the starting pot of an action-less street is the
							// running pot less any bet players got back.
							streetData.InitialPot = amount;
							Players.Where(it => it.ReturnedBet > 0).ForEach(it => streetData.InitialPot -= it.ReturnedBet);
							streetData.InitialPotInBB = (streetData.InitialPot / BBAmount).RoundDeviation();
						}
					}
					else
					{
						LastStreetWithAction = streetData.Street;
						List<string> playersInHandOnStreet= new List<string>();
						streetData.InitialPot = amount;
						streetData.InitialPotInBB = (amount / BBAmount).RoundDeviation();
						var street = streetData.Street;

						// Set initial stacksizes
						if (streetData.Street != Streets.Preflop)
						{
							foreach (var kv in curData)
								kv.Value.InitialStacksizeOnStreet = kv.Value.Stacksize;
						}

						// PartyPoker format: players who never put money in voluntarily are
						// dropped from the running state postflop.
						if (HhFormatRoom == Rooms.PartyPoker && streetData.Street != Streets.Preflop)
						{
							foreach (var it in Players.Where(x => !x.DidVpip))
								curData.RemoveIfExists(it.Nickname);
						}

						// Despite its name, this becomes true after the first non-fold action on
						// the street; each action copies it into `NotFoldHappedBefore`.
						bool foldHappened = false;
						ActionInHand prevNotFoldAction = null;
						// Preflop counts as already bet because of the blinds, so an untyped
						// all-in there is never read as an opening bet.
						bool containsCallOrBet = street == Streets.Preflop;

						// `max` is the highest bet level on this street and `prevMax` the size of
						// the last raise increment, both starting at one big blind preflop, so the
						// minimum raise is `max + prevMax`. Preflop with big blind 1, the minimum
						// raise is 2. After a raise to 3, `prevMax` becomes 2 and `max` 3, so the
						// next minimum is 5.
						double max = street == Streets.Preflop ? BBAmount : 0;
						double prevMax = street == Streets.Preflop ? BBAmount : 0;
						// Counts bets and raises on this street; limit games allow further raises
						// only while it is below 4.
						int raiseCounter = 0;
						string actionStamp = null;

						for (int actionIndex = 0; actionIndex < streetData.Actions.Count; actionIndex++)
						{
							var action = streetData.Actions[actionIndex];

							if (action.Type != ActionTypes.Fold)
								SomebodyDidVip = true;

							LastAction = action;

							// The acting player must still have an entry in the running state; the
							// indexer throws otherwise.
							var curActionData = curData[action.Nickname];
							action.IsHero = HasHero && action.Nickname == Heroname;
							// Both hero flags describe whether the hero was still in before this
							// action, and are cleared only after the hero's own fold is stamped.
							action.IsHeroLeftInHand = heroInHand;
							action.IsHeroByConfigLeftInHand = heroByConfigInHand;
							if (action.IsHero && action.Type == ActionTypes.Fold)
								heroInHand = false;

							if (heroByConfigInHand && action.Nickname == HeroPlayerByConfig.Nickname &&
								action.Type == ActionTypes.Fold)
								heroByConfigInHand = false;

							if (!IsDynamic)
							{
								// An untyped all-in is classified here. Facing a top bet of 10, a
								// player with 2 already in who shoves 6 reaches 8, which is a
								// call; shoving 12 reaches 14, which is a raise. For IPoker the
								// raise amount is turned into a total by adding the 2.
								if (action.ParsedData.Type == null && action.ParsedData.IsAllin == true)
								{
									if (!containsCallOrBet)
									{
										action.Type = ActionTypes.Bet;
									}
									else
									{
										if (curActionData.BetAmount + action.Amount <=
											curData.Values.Max(x => x.BetAmount))
										{
											action.Type = ActionTypes.Call;
										}
										else
										{
											action.Type = ActionTypes.Raise;
											if (HhFormatRoom == Rooms.IPoker)
												action.Amount = (action.Amount + curActionData.BetAmount).RoundDeviation();
										}
									}
								}
							}

							// For these formats, a raise's amount is turned into a street total by
							// adding the player's bet already on this street.
							if (HhFormatRoom == Rooms.PartyPoker || HhFormatRoom == Rooms.Pacific ||
								HhFormatRoom == Rooms.WinningPokerNetwork)
							{
								if (action.Type == ActionTypes.Raise)
								{
									action.Amount = (action.Amount + curActionData.BetAmount).RoundDeviation();
								}
							}

							// Winamax: a player who posted a small blind out of queue has that
							// dead small blind taken off a preflop raise amount.
							if (HhFormatRoom == Rooms.Winamax)
							{
								if (curActionData.Player.PostedSmallBlindOutOfQueue &&
									action.Type == ActionTypes.Raise && streetData.Street == Streets.Preflop)
								{
									action.Amount -= SBAmount;
								}
							}

							if (streetData.Street == Streets.Preflop)
							{
								// Each preflop action stores the sequence of short abbreviations
								// that came before it, which later decides what the player was
								// facing.
								action.PreviousActionStamp = actionStamp;
								actionStamp = actionStamp + action.Type.ToShortAbr();
							}

							streetData.LastActionType = action.Type;
							action.InitialPotOnStreet = streetData.InitialPot;
							action.ShortAbbr = action.Type.ToShortAbr();

							action.IndexOnStreet = actionIndex;
							action.Stacksize = curData[action.Nickname].Stacksize;
							action.StacksizeToInitialPot =
								(curData[action.Nickname].Stacksize / streetData.InitialPot).RoundDeviation();
							action.StacksizeInBB = (curData[action.Nickname].Stacksize / BBAmount).RoundDeviation();
							action.StacksizeInM = (curData[action.Nickname].Stacksize / M).RoundDeviation();
							action.PotBeforeAction = amount;

							// `DicNickname_IsReg` must already hold every actor, which the player
							// loop above guarantees.
							action.IsReg = DicNickname_IsReg[action.Nickname];
							action.IsFish = !action.IsReg;

							// True when the actor is a fish or when at least two regs, the actor
							// included, are still in the hand.
							action.IsFishOrAtLeast2RegsLeft = action.IsFish || !(curData.Keys.Count(x => DicNickname_IsReg[x]) < 2);
							// True when only the actor and the configured hero remain and the
							// actor is not that hero.
							action.DoesOnlyUserLeftAsOpponent = HeroPlayerByConfig != null && curData.Count == 2 &&
												action.Nickname != HeroPlayerByConfig.Nickname &&
												curData.Any(x => x.Value.Player.Nickname == HeroPlayerByConfig.Nickname);

							// A reg acting with no other reg among players who have put money in.
							// Before anyone has, it falls back to the fish-or-two-regs test.
							action.IsRegVsFishAction = !action.IsFish && !(playersInHand.Count > 0 ? playersInHand.Any(x => x != action.Nickname && DicNickname_IsReg[x]) : action.IsFishOrAtLeast2RegsLeft);
							action.PlayersLeftInHand = (byte)curData.Keys.Count;
							action.VillainsLeftInHand = curData.Where(x => x.Key != action.Nickname).Select(x => x.Key).ToList();

							var curStackAmongVpipedPlayers = curData.Where(kv => kv.Key != action.Nickname).Max(kv => kv.Value.InitialStacksizeOnStreet);
							// Effective stack is the smallest of the cap, the actor's street-start
							// stack and the biggest street-start stack among other remaining
							// players.
							action.EffStacksize = Math.Min(CapAmount, Math.Min(curData[action.Nickname].InitialStacksizeOnStreet, curStackAmongVpipedPlayers));

							if(action.EffStacksize > curActionData.InitialStacksizeOnStreet)
								action.EffStacksize = curActionData.InitialStacksizeOnStreet;

							// Same as above but only against players who already put money in
							// voluntarily. `DefaultIfEmpty` makes this 0 when none have.
							action.EffStacksizeAmongVpiped = Math.Min(CapAmount, Math.Min(curData[action.Nickname].InitialStacksizeOnStreet, curData.Where(kv => kv.Key != action.Nickname && kv.Value.Player.DidVpip).Select(kv => kv.Value.InitialStacksizeOnStreet).DefaultIfEmpty().Max()));
							action.EffStacksizeAmongVpipedInBB = (action.EffStacksizeAmongVpiped / BBAmount).RoundDeviation();
							action.EffStacksizeAmongVpipedInM = (action.EffStacksizeAmongVpiped / M).RoundDeviation();

							// Amounts beyond the effective stack are capped, so every ratio below
							// measures only money that can really be contested.
							action.AmountEff = action.Amount;
							if (action.AmountEff > action.EffStacksize)
								action.AmountEff = action.EffStacksize;
							action.AmountToEffectiveStack = (action.AmountEff / action.EffStacksize).RoundDeviation();
							action.AmountEffInBB = (action.AmountEff / BBAmount).RoundDeviation();
							action.AmountEffInM = (action.AmountEff / M).RoundDeviation();
							action.AmountToInitialPot = (action.AmountEff / streetData.InitialPot).RoundDeviation();
							action.AmountToPot = (action.AmountEff / amount).RoundDeviation();
							// `double.MaxValue` stands in when there is no previous non-fold
							// action or its amount is zero.
							action.AmountToPrevAction = (prevNotFoldAction != null && !prevNotFoldAction.AmountEff.IsAlmostZero() ? action.AmountEff / prevNotFoldAction.AmountEff : double.MaxValue).RoundDeviation();
							action.EffStacksizeInBB = (action.EffStacksize / BBAmount).RoundDeviation();
							action.EffStacksizeInM = (action.EffStacksize / M).RoundDeviation();
							action.EffStacksizeToInitPot = (action.EffStacksize / streetData.InitialPot).RoundDeviation();
							action.EffStacksizeToPot = (action.EffStacksize / amount).RoundDeviation();
							action.EffStacksizeToPrevAction = prevNotFoldAction != null ? (action.EffStacksize / prevNotFoldAction.AmountEff).RoundDeviation() : 0;
							action.AmountToCall = GetAmountToCall(action.Nickname, curData);

							action.BetAmountEff = curData[action.Nickname].BetAmount;

							// No-limit ranges. A check or bet gives a preflop raise range from 2
							// big blinds, capped by the effective stack, or a postflop bet range
							// from one big blind, up to the effective stack. Otherwise a raise is
							// allowed only when calling leaves chips behind, with the minimum at
							// `prevMax + max`.
							if (!IsLimit)
							{
								if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
								{
									if (action.Street == Streets.Preflop)
									{
										action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2 * BBAmount), action.EffStacksize);
									}
									else
									{
										action.PossibleBetAmountRange = new Range(BBAmount, action.EffStacksize);
									}
								}
								else
								{
									if (action.EffStacksize - action.BetAmountEff <= action.AmountToCall)
									{
										action.IsRaisePossible = false;
									}
									else
									{
										action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, prevMax + max), action.EffStacksize);
									}
								}
							}
							else
							{
								// Limit ranges use fixed sizes: one big blind per unit up to the
								// flop and two after. A raise records its own amount. Otherwise
								// raising needs fewer than 4 bets or raises and more than one unit
								// above the current bet. For example, on the turn with big blind 1
								// and nothing bet, a raise needs more than 2 and targets
								// min(effective stack, 4).
								if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
								{
									if (action.Street == Streets.Preflop)
									{
										action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2 * BBAmount), Math.Min(action.EffStacksize, 2 * BBAmount));
									}
									else
									{
										double amountToCall = Math.Min(
											action.Street == Streets.Flop ? BBAmount : 2 * BBAmount,
											action.EffStacksize);
										action.PossibleBetAmountRange = new Range(amountToCall, amountToCall);
									}
								}
								else
								{
									if (action.Type == ActionTypes.Raise)
									{
										action.IsRaisePossible = true;
										action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, action.Amount),
											Math.Min(action.EffStacksize, action.Amount));
									}
									else
									{
										action.IsRaisePossible = raiseCounter < 4 && action.EffStacksize > curActionData.BetAmount + (street <= Streets.Flop ? BBAmount : 2 * BBAmount);

										if (action.IsRaisePossible)
										{
											double amountToCall = Math.Min(action.EffStacksize, curActionData.BetAmount + (street <= Streets.Flop ? 2 * BBAmount : 4 * BBAmount));
											action.PossibleRaiseAmountRange = new Range(amountToCall, amountToCall);
										}
									}
								}
							}

							if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise)
							{
								// The increment by which this bet or raise lifts the top bet
								// becomes the new minimum-raise step when it is larger.
								prevMax = Math.Max(prevMax, (action.Type == ActionTypes.Call ? action.BetAmountEff + action.Amount : action.Amount) - max);
								raiseCounter++;
							}

							max = Math.Max(max, action.Type == ActionTypes.Call
								? curData[action.Nickname].BetAmount + action.Amount
								: action.Amount);

							// Recomputed from the range, overriding earlier assignments: any range
							// with a positive upper end allows a raise.
							action.IsRaisePossible = action.PossibleRaiseAmountRange.Right > 0;
							action.IsRaiseNotAllinPossible = action.IsRaisePossible && action.PossibleRaiseAmountRange.Left < action.EffStacksize;
							// Calling is an all-in when bet already in plus amount to call equals
							// the effective stack.
							action.IsCallAllinPossible = (action.BetAmountEff + action.AmountToCall).IsAlmostEqual(action.EffStacksize);
							action.IsCallNotAllinPossible = !action.IsCallAllinPossible;
							var playerData = GetPlayer(action.Nickname);
							action.Position = playerData.Position;

							if (action.Type == ActionTypes.Fold)
								playerData.FoldedBeforeShowdown = true;

							// Raise amounts are street totals, so only the part above the player's
							// current bet leaves the stack. For example, raising to 8 with 2 in
							// removes 6.
							var amountWithoutReturns =
								(action.Amount - (action.Type == ActionTypes.Raise
									? curData[action.Nickname].BetAmount : 0)).RoundDeviation();

							curData[action.Nickname].Stacksize -= amountWithoutReturns;
							// The action keeps the player's investment from before this action.
							action.InvestmentInHand = playerData.InvestmentInHand;
							playerData.InvestmentInHand += amountWithoutReturns;

							action.NotFoldHappedBefore = foldHappened;
							action.PreviousNonFoldAction = prevNotFoldAction;

							// Links this player's previous action to this one and marks this one
							// as not their first in the hand.
							var prevAction = GetPreviousActionOrNull(playersActions, action.Nickname);
							if (prevAction != null)
							{
								prevAction.NextPlayersAction = action;
								action.IsNotFirstIn = true;
							}

							// Until the player has put money in voluntarily, their effective
							// stacks are refreshed against the largest initial stack among other
							// unfolded players, and among those who did put money in.
							if (!playerData.DidVpip)
							{
								double maxStackInHand = 0, maxStackVpipInHand = 0;
								foreach (var p in Players)
								{
									if (p == playerData || p.IsFolded)
										continue;

									if (p.InitialStacksize > maxStackInHand)
										maxStackInHand = p.InitialStacksize;
									if (p.DidVpip && p.InitialStacksize > maxStackVpipInHand)
										maxStackVpipInHand = p.InitialStacksize;
								}

								if (maxStackInHand > 0)
									playerData.EffStackOnFirstAction = Math.Min(playerData.InitialStacksize, maxStackInHand);

								if (!maxStackVpipInHand.IsAlmostZero())
									playerData.EffStackAmongVpipedOnFirstAction = Math.Min(playerData.InitialStacksize, maxStackVpipInHand);
							}

							// A fold removes the player from the running state and from the
							// positions still at the table.
							if (action.Type == ActionTypes.Fold)
							{
								playerData.IsFolded = true;
								FoldedPlayers.Add(playerData);
								curData.Remove(playerData.Nickname);
								if (playersInHand.Contains(action.Nickname))
									playersInHand.Remove(action.Nickname);
								positionsAtTable.Remove(playerData.Position);
							}
							else
							{
								if (!playersInHand.Contains(action.Nickname))
									playersInHand.Add(action.Nickname);

								foldHappened = true;
								prevNotFoldAction = action;
							}

							playerData.LastActionStreet = street;
							playersActions.AddOrAddToList(action.Nickname, action);
							playerData.ActionStamps.AddOrAddToStr(street, action.Type.ToShortAbr());

							if (action.Street == Streets.Preflop && action.Type != ActionTypes.Fold)
								playerData.DidVpip = true;

							// The pot grows by the capped amount. For a raise the player's
							// existing street bet is subtracted first, because the raise total
							// already includes it.
							if (action.Type != ActionTypes.Raise)
							{
								amount = (amount + action.AmountEff).RoundDeviation();
								amountWithRake = (amountWithRake + action.AmountEff).RoundDeviation();
								curActionData.BetAmount = (curActionData.BetAmount + action.AmountEff).RoundDeviation();
							}
							else
							{
								amount = amount + action.AmountEff - curActionData.BetAmount;
								amountWithRake = (amountWithRake + action.AmountEff - curActionData.BetAmount).RoundDeviation();
								curActionData.BetAmount = action.AmountEff;

								if (PositionOfFirstRaiser == null)
									PositionOfFirstRaiser = action.Position;
							}

							if (curData.ContainsKey(action.Nickname))
							{
								// Almost all-in means less than 1.5 big blinds of effective stack
								// remain after this street's bet, and all-in means less than 0.01.
								// For example, with an effective stack of 50 and 49 bet, the
								// action is almost all-in but not all-in.
								action.IsAlmostAllin = action.EffStacksize - curData[action.Nickname].BetAmount < 1.5 * BBAmount;

								if (action.IsAlmostAllin)
								{
									playerData.AlmostAllinStreet = street;

									action.IsAllin = action.EffStacksize - curData[action.Nickname].BetAmount < 0.01;
								}
							}

							if (action.IsAllin)
							{
								streetData.ContainsAllinAction = true;
								playerData.AllinStreet = street;
							}

							// `PlayersCount` counts distinct actors on the street.
							if (!playersInHandOnStreet.Contains(action.Nickname))
							{
								playersInHandOnStreet.Add(action.Nickname);
								streetData.PlayersCount++;
							}

							if (action.Street == Streets.Flop)
							{
								playerData.SawFlop = true;
							}

							if (action.Type != ActionTypes.Fold)
							{
								// The latest non-fold action decides whether action is closed: a
								// check, a call, or an all-in on a street that already had money
								// put in.
								streetData.ActionCapped = streetData.ContainsAllinAction && containsCallOrBet || action.Type == ActionTypes.Check || action.Type == ActionTypes.Call;
							}

							if (action.Type != ActionTypes.Fold && action.Type != ActionTypes.Check)
								containsCallOrBet = true;

							// The first preflop raise marks an open, the second a 3-bet, and later
							// raises only set the 4-bet flag. Calls are labelled by the raise
							// level they face.
							if (street == Streets.Preflop)
							{
								if (action.Type == ActionTypes.Raise)
								{
									if (!preflopRaiseHappened)
									{
										playerData.OpenRaisedPreflop = true;
										preflopRaiseHappened = true;
									}
									else if (!preflop3betHappened)
									{
										playerData.Did3betPreflop = true;
										preflop3betHappened = true;
									}
									else if (preflopRaiseHappened & preflop3betHappened)
									{
										preflop4betHappened = true;
									}
								}
								else if (action.Type == ActionTypes.Call)
								{
									if (preflopRaiseHappened && !preflop3betHappened)
									{
										playerData.CalledOpenRaisePreflop = true;
									}
									else if (preflopRaiseHappened & preflop3betHappened && !preflop4betHappened)
									{
										playerData.Called3betPreflop = true;
									}
								}
							}

							// Compared against every position still at the table. Both flags can
							// be false when the actor sits between other players.
							action.IsInPositionToPlayersLeft = positionsAtTable.NotEqual(playerData.Position).All(x => playerData.Position.IsInPosition(x, ActivePlayersCount));
							action.IsOutOfPositionToPlayersLeft = positionsAtTable.NotEqual(playerData.Position).All(x => !playerData.Position.IsInPosition(x, ActivePlayersCount));

							if (IsDynamic)
							{
								// Dynamic hands record the first unfolded player that
								// `EnumerateAllFromItem` yields starting from the actor.
								action.NextPlayerToAct = Players.EnumerateAllFromItem(x => x.Nickname == action.Nickname)
									.FirstOrDefault(x => !x.IsFolded);
							}
						}

						// For each actor, their first and last actions on this street are flagged,
						// whatever the street. The first action also sets preflop facing, or flop
						// position flags.
						foreach (var nickname in playersInHandOnStreet)
						{
							var lastActionOnFlop = streetData.Actions
								.Last(action => action.Nickname == nickname);
							lastActionOnFlop.IsLastPlayersActionOnStreet = true;
							var firstActionOnFlop = streetData.Actions
								.First(action => action.Nickname == nickname);
							firstActionOnFlop.IsFirstPlayersActionOnStreet = true;

							if (streetData.Street == Streets.Preflop)
							{
								GetPlayer(nickname).PreflopActionFacing = PreflopActionFacingHelper.ActionStampToPreflopActionFacing(firstActionOnFlop.PreviousActionStamp);
							}

							if (streetData.Street == Streets.Flop)
							{
								var playerData = GetPlayer(nickname);
								playerData.IsInPositionFlop = firstActionOnFlop.IsInPositionToPlayersLeft;
								playerData.IsOutOfPositionFlop = firstActionOnFlop.IsOutOfPositionToPlayersLeft;
							}
						}

						if (prevNotFoldAction != null)
							prevNotFoldAction.IsLastNotFoldActionOnStreet = true;

						// Cash games take an estimated rake off the running pot at the end of each
						// street. Street bets are then cleared so the next street starts at zero.
						amount -= IsTourney ? 0 : RakeHelper.GetRakeApprox(amount, amountWithRake);
						amountWithRake = 0;

						foreach (var it in curData)
						{
							it.Value.BetAmount = 0;
						}
					}

					if (streetData.Street == Streets.Preflop)
					{
						// A preflop of only folds is a walk, and the big blind is counted as an
						// extra player on the street.
						if (streetData.Actions.All(a => a.Type == ActionTypes.Fold))
							streetData.PlayersCount++;
					}
				}

				foreach (var playerInHand in curData.Values.Select(x => x.Player))
				{
					// A remaining player's uncalled bet is their total bet minus the largest total
					// of any other player, never below zero. For example, 30 against a largest
					// other of 20 returns 10.
					playerInHand.UncalledBet = Math.Max(0, GetTotalBetInHand(playerInHand) - Players.Where(x => x.Nickname != playerInHand.Nickname).Max(x => GetTotalBetInHand(x))).RoundDeviation();
					playerInHand.ReturnedBet = playerInHand.UncalledBet;

					if (!playerInHand.ReturnedBet.IsAlmostZero())
					{
						// In these formats, the returned amount is taken off the player's pot won.
						// Pacific does this only for the big blind in a walk.
						if (HhFormatRoom == Rooms.PartyPoker || HhFormatRoom == Rooms.IPoker || HhFormatRoom == Rooms.Winamax)
							playerInHand.PotWonAtSd -= playerInHand.ReturnedBet;
						else if (HhFormatRoom == Rooms.Pacific && !SomebodyDidVip && playerInHand.Position == Positions.BB)
							playerInHand.PotWonAtSd -= playerInHand.ReturnedBet;
					}
				}

				PlayersLeftCount = curData.Count;

				if (!SomebodyDidVip)
				{
					// In a walk the big blind gets back the difference to the small blind, for
					// example 0.5 with blinds 0.5/1, unless someone posted out of queue.
					PlayerOnBB.UncalledBet = SomebodyPostedBbOutOfQueue ? 0 : BBAmount - SBAmount;
					PlayerOnBB.PreflopActionFacing = PreflopActionFacing.AllFoldedToBB;
					PlayerOnBB.LastActionStreet = Streets.Preflop;
				}

				foreach (var player in Players)
				{
					// Ending stack is initial stack minus net investment plus pot won, rounded to
					// cents.
					player.StacksizeOnHandsEnd = (player.InitialStacksize - (player.InvestmentInHand - player.UncalledBet) + player.PotWonAtSd).Rounded(2);

					if (IsTourney)
					{
						player.EstimatedInitialStackInNextHand = player.StacksizeOnHandsEnd;
					}
					else
					{
						// Next-hand stack estimate for cash games, against a standard buy-in: 20
						// big blinds in cap games, otherwise 40, 50 or 100. A busted player is
						// assumed to reload to standard. A short buy-in or a stack at or above
						// standard keeps its ending stack. A standard stack that dropped is topped
						// back up, so 100 ending at 60 with big blind 1 becomes 100.
						double estimatedInitialStack = IsCap ? 20 * BBAmount : GetNearestStackStrategyStacksize(player.InitialStacksize);

						if (player.StacksizeOnHandsEnd.IsAlmostZero())
							player.EstimatedInitialStackInNextHand = estimatedInitialStack;
						else if (player.InitialStacksize < estimatedInitialStack)
							player.EstimatedInitialStackInNextHand = player.StacksizeOnHandsEnd;
						else if (player.StacksizeOnHandsEnd >= estimatedInitialStack)
							player.EstimatedInitialStackInNextHand = player.StacksizeOnHandsEnd;
						else
							player.EstimatedInitialStackInNextHand = estimatedInitialStack;
					}

					player.EstimatedInitialStackInNextHandInBB = (player.EstimatedInitialStackInNextHand / BBAmount).RoundDeviation();
					player.EstimatedInitialStackInNextHandInM = (player.EstimatedInitialStackInNextHand / M).RoundDeviation();

					player.IsWinner = player.InitialStacksize < player.StacksizeOnHandsEnd;
					player.IsReg = DicNickname_IsReg[player.Nickname];

					if (!player.IsReg)
					{
						if (player.Position == Positions.BB)
							IsFishOnBb = true;
						else if (player.Position == Positions.SB)
							IsFishOnSb = true;
					}

					if (HasHero && !player.IsHero)
					{
						player.IsInPositionToHero = player.Position.IsInPosition(HeroPosition, ActivePlayersCount);
						// A lower position value acts later preflop, so it counts as in position
						// to the hero preflop.
						player.IsInPosistionToHeroPreflop = player.Position < HeroPosition;
						player.EffInitialStackVsHero = (Math.Min(HeroPlayer.InitialStacksize, player.InitialStacksize) - Ante).RoundDeviation();
						player.EffInitialStackVsHeroInBB = (player.EffInitialStackVsHero / BBAmount).RoundDeviation();
						player.EffInitialStackVsHeroInM = (player.EffInitialStackVsHero / M).RoundDeviation();
					}
				}

				EstimatedActivePlayersCountInNextHand = IsTourney ? Players.Count(x => x.StacksizeOnHandsEnd > 0 || x.TournamentInfo.DidRebuy) : Players.Count;

				double potWonSum = 0, investmentSum = 0;
				int playersNotAllinCount = 0;
				Streets allinStreet = Streets.Preflop;

				// Sums pots and investments for the rake. It also counts unfolded players who are
				// not all-in, stopping once there are two, and keeps the latest all-in street seen
				// among unfolded players up to that point.
				foreach (var player in Players)
				{
					// Next-hand positions rotate by one only when no player is expected to leave.
					if (EstimatedActivePlayersCountInNextHand == Players.Count)
						player.EstimatedPositionInNextHand = player.Position.GetNextPosition(EstimatedActivePlayersCountInNextHand);

					// Effective initial stack is the smaller of own stack and the biggest other
					// stack, less the ante. For example, 80 against a biggest other of 120 with
					// ante 0.1 gives 79.9.
					player.EffInitialStacksize = (Math.Min(player.InitialStacksize, Players.Where(x => x != player).Max(x => x.InitialStacksize)) - Ante).RoundDeviation();
					player.EffInitialStacksizeInBB = (player.EffInitialStacksize / BBAmount).RoundDeviation();
					player.EffInitialStacksizeInM = (player.EffInitialStacksize / M).RoundDeviation();

					// Compares only with players holding a lower position value. The big blind is
					// skipped because none is lower.
					if (player.Position != Positions.BB)
					{
						player.EffStackAmongNextPlayers = (Math.Min(player.InitialStacksize, Players.Where(x => x.Position < player.Position).Max(x => x.InitialStacksize)) - Ante).RoundDeviation();
						player.EffStackAmongNextPlayersInBB = (player.EffStackAmongNextPlayers / BBAmount).RoundDeviation();
						player.EffStackAmongNextPlayersInM = (player.EffStackAmongNextPlayers / M).RoundDeviation();
					}

					player.EstimatedEffInitialStackInNextHand = Math.Min(player.EstimatedInitialStackInNextHand, Players.NotEqual(player).Max(x => x.EstimatedInitialStackInNextHand)) - Ante;
					player.EstimatedEffInitialStackInNextHandInBB = (player.EstimatedEffInitialStackInNextHand / BBAmount).RoundDeviation();
					player.EstimatedEffInitialStackInNextHandInM = (player.EstimatedEffInitialStackInNextHand / M).RoundDeviation();

					potWonSum += player.PotWonAtSd;
					investmentSum += player.InvestmentInHand - player.UncalledBet;

					if (player.IsFolded)
						continue;

					if (playersNotAllinCount > 1)
						continue;

					if (player.AllinStreet == null)
					{
						playersNotAllinCount++;
						continue;
					}

					if (player.AllinStreet.Value > allinStreet)
						allinStreet = player.AllinStreet.Value;
				}

				double rake = ParseResult?.Rake ?? (investmentSum - potWonSum);

				// A tournament hand where players busted needs a new button, positions among
				// survivors, finishing places and, when one survivor is left, a winner.
				if (EstimatedActivePlayersCountInNextHand != Players.Count && IsTourney && !IsDynamic)
				{
					var playersLeft = Players.Where(x => x.StacksizeOnHandsEnd > 0 || x.TournamentInfo.DidRebuy).ToList();

					if (EstimatedActivePlayersCountInNextHand >= 2)
					{
						// The button moves to the next player after the current button who still
						// has chips.
						var nextButton = GetNextDynamicButton();
						nextButton.EstimatedPositionInNextHand = Positions.BTN;

						// Next hand's BB is two seats after the new button among the players left,
						// or one seat heads-up, and positions are counted back from it as above.
						int bbIndex = playersLeft.IndexOf(nextButton) + (playersLeft.Count > 2 ? 2 : 1);
						if (bbIndex >= playersLeft.Count)
							bbIndex -= playersLeft.Count;

						for (int i = 0; i < playersLeft.Count; i++)
						{
							playersLeft[i].EstimatedPositionInNextHand = (Positions)(bbIndex - i >= 0 ? 1 << (bbIndex - i) : 1 << (playersLeft.Count + bbIndex - i));
						}
					}

					if (!TournamentInfo.IsShootout)
					{
						// Busted players without a place get places after the survivors, with the
						// bigger starting stack placed higher. For example, with 2 left, the
						// larger of two busted stacks takes 3rd and the other 4th.
						var bustedPlayers = Players.Where(x => x.StacksizeOnHandsEnd.IsAlmostZero() && x.TournamentInfo.Place == 0).ToList();

						if (bustedPlayers.Count > 0)
						{
							if (bustedPlayers.Count > 1)
								bustedPlayers.SortBy(x => -x.InitialStacksize);

							for (int i = 0; i < bustedPlayers.Count; i++)
							{
								int place = playersLeft.Count + i + 1;
								var bustedPlayer = bustedPlayers[i];
								bustedPlayer.TournamentInfo.Place = place;

								// A missing prize is estimated as percentage × seats × buy-in. For
								// example, 0.2 × 9 × 10 gives 18.
								if (bustedPlayer.TournamentInfo.Prize.IsAlmostZero())
									bustedPlayer.TournamentInfo.Prize = (TournamentStructureProvider.GetPrizePercentage(Room, TournamentInfo, place) * TableSize * TournamentInfo.BuyIn).Rounded(2);

								bustedPlayer.TournamentInfo.LeftTournament = true;
							}
						}

						if (playersLeft.Count == 1)
						{
							var winner = playersLeft[0];
							winner.TournamentInfo.Place = 1;

							// In bounty tournaments the last survivor's bounty is doubled.
							if (TournamentInfo.HasBounty)
								winner.TournamentInfo.Bounty = 2 * winner.TournamentInfo.Bounty;

							if (winner.TournamentInfo.Prize.IsAlmostZero())
								winner.TournamentInfo.Prize = (TournamentStructureProvider.GetPrizePercentage(Room, TournamentInfo, 1) * TableSize * TournamentInfo.BuyIn).RoundDeviation();

							winner.TournamentInfo.LeftTournament = true;
						}
					}
				}

				var allActions = StreetDatas.SelectMany(x => x.Actions).ToList();
				foreach (var action in allActions)
				{
					// Each non-fold action is linked to the next later action by another player
					// that is not a fold or is that player's repeat action.
					action.NextVpipedVillainsAction = GetAggressorAction(action, allActions);
				}

				// A showdown means more than one player remained after all streets.
				HasShowDown = PlayersLeftCount > 1;

				int bustedPlayersCount = 0;
				double totalInvestment = 0;

				foreach (var player in Players)
				{
					player.IsInPositionToHeroInNextHand = player.EstimatedPositionInNextHand.IsInPosition(HerosPositionInNextHand, EstimatedActivePlayersCountInNextHand);
					player.IsInPosistionToHeroPreflopNextHand = player.EstimatedPositionInNextHand < HerosPositionInNextHand;

					player.WentToSd = HasShowDown && !player.FoldedBeforeShowdown;
					FinalPotSizeInBB += (player.PotWonAtSd / BBAmount);
					FinalPotSize += player.PotWonAtSd;

					if (player.StacksizeOnHandsEnd < 0.001)
						bustedPlayersCount++;
					// Rake is shared in proportion to pot won.
					player.RakePaid = (player.PotWonAtSd / potWonSum * rake).RoundDeviation();
					Rake += player.RakePaid;

					if (HhFormatRoom != Rooms.WinningPokerNetwork)
					{
						// Net result is pot won minus investment less returned bet.
						// WinningPokerNetwork hands are left untouched here.
						player.AmountWonInHand = (player.PotWonAtSd - (player.InvestmentInHand - player.ReturnedBet)).RoundDeviation();
					}

					totalInvestment += player.EffInvestmentInHand;

					// With exactly one unfolded player not all-in, that player inherits the latest
					// all-in street.
					if (playersNotAllinCount == 1 && player.AllinStreet == null)
						player.AllinStreet = allinStreet;

					if (!IsDynamic)
					{
						player.PreflopActionRow = ActionRowsHelper.ToPreflopActionRow(player.GetActionStamp(Streets.Preflop));
						player.FlopActionRow = ActionRowsHelper.ToPostflopActionRow(player.GetActionStamp(Streets.Flop));
						player.TurnActionRow = ActionRowsHelper.ToPostflopActionRow(player.GetActionStamp(Streets.Turn));
						player.RiverActionRow = ActionRowsHelper.ToPostflopActionRow(player.GetActionStamp(Streets.River));
					}
				}

				FinalPotSizeInBB = FinalPotSizeInBB.RoundDeviation();
				FinalPotSize = FinalPotSize.RoundDeviation();
				EstimatedPlayersCountInNextHand = IsTourney ? Players.Count - bustedPlayersCount : Players.Count;

				if (!IsDynamic)
				{
					// Each side's effective investment is cut by its share of rake, which is
					// proportional to investment, then weighted by the other side's share of the
					// pot. For example, with effective investments 10 and 10, rake 1, a villain
					// pot of 19 and a hero pot of 0, the villain wins 9.5 from the hero.
					if (HeroPlayer?.InvestmentInHand > 0)
					{
						foreach (var player in Players)
						{
							if (player.IsHero)
								continue;

							if (player.InvestmentInHand > 0)
								player.AmountWonFromHero = ((HeroPlayer.EffInvestmentInHand - Rake * HeroPlayer.EffInvestmentInHand / totalInvestment) *
								player.PotWonAtSd / FinalPotSize - (player.EffInvestmentInHand - Rake * player.EffInvestmentInHand / totalInvestment) * HeroPlayer.PotWonAtSd / FinalPotSize).Rounded(2);
						}
					}
				}

				if (!IsDynamic)
				{
					// A showdown where someone was all-in before the river allows an all-in EV
					// comparison.
					HasAllinComparison = HasShowDown && StreetDatas.Any(x => x.ContainsAllinAction && x.Street != Streets.River);

					if (HasAllinComparison)
					{
						// Run-out streets without actions show the final pot.
						foreach (var streetData in StreetDatas.Where(x => x.Actions.Count == 0 && x.Street != Streets.Preflop))
						{
							streetData.InitialPot = FinalPotSize;
							streetData.InitialPotInBB = FinalPotSizeInBB;
						}

						// Computing rake-excluded sidepots
						var wentToSdPlayers = Players.Where(p => p.WentToSd).ToList();
						// Side pots and EV are computed only when every showdown player's cards
						// are known.
						if (wentToSdPlayers.All(p => p.IsCardsKnown))
						{
							double postedBlindsOutOfQueue = Players.Sum(x => x.PostedSmallBlindOutOfQueue ? SBAmount : 0);
							var sidePots = new List<SidePotData>();

							foreach (var player in wentToSdPlayers)
							{
								// The most a player can win is every player's contribution capped
								// at their own, plus dead out-of-queue small blinds, less a
								// proportional rake share. For example, contributions of 50, 100
								// and 100 give the 50 player 150.
								double maxPotToWin = (Players.Sum(x =>
									 Math.Min(GetTotalBetInHand(x) - x.UncalledBet, GetTotalBetInHand(player) - player.UncalledBet)) + postedBlindsOutOfQueue).RoundDeviation();

								double rakeShare = (Rake * maxPotToWin / FinalPotSize).RoundDeviation();
								rakeShare = rakeShare < 0.01 ? 0 : Math.Round(rakeShare, 2);

								player.MaxPotToWin = maxPotToWin - rakeShare;
							}

							// Pots are layered from the smallest maximum up. With maxima 150, 250
							// and 250, the first player opens a 150 pot. The second adds a 100 pot
							// and joins both. The third adds nothing new and joins every pot whose
							// running total does not exceed 250, within 0.01.
							wentToSdPlayers.SortBy(x => x.MaxPotToWin);

							foreach (var player in wentToSdPlayers)
							{
								double difference =
									(player.MaxPotToWin - sidePots.Sum(x => x.PotSize)).RoundDeviation();

								if (difference > 0.01)
								{
									sidePots.Add(new SidePotData()
									{
										PotSize = difference,
										Pretenders = new List<string>()
									});
									sidePots.ForEach(x => x.Pretenders.Add(player.Nickname));
								}
								else
								{
									double compareDiff = 0;

									foreach (SidePotData sidePot in sidePots)
									{
										compareDiff += sidePot.PotSize;

										if (player.MaxPotToWin > compareDiff || Math.Abs(compareDiff - player.MaxPotToWin) < 0.01)
											sidePot.Pretenders.Add(player.Nickname);
										else
											break;
									}
								}
							}

							foreach (var sidePot in sidePots)
							{
								// Each pot uses the board as it stood at the earliest all-in among
								// its contenders, and no board for a preflop all-in.
								int minStreet = sidePot.Pretenders.Select(x => GetPlayer(x).AllinStreet)
									.Where(x => x != null).MinOrDefault(x => (int)x.Value);

								sidePot.Board = minStreet == (int)Streets.Preflop ? null : Board.Substring(0, minStreet * 2);
							}

							var allinEvResult = AllinEvHelper.CalculateAllinEv(wentToSdPlayers.Select(x => new AllinEvPlayerData()
							{
								Nickname = x.Nickname,
								Cards = x.PocketCards
							}).ToList(), sidePots);

							// The EV difference is recorded only for players all-in before the
							// river, but every showdown player gets the EV itself.
							foreach (var playerInHand in wentToSdPlayers.Where(x => x.AllinStreet != null && x.AllinStreet.Value != Streets.River))
							{
								var allinEvData = allinEvResult.First(x => x.Nickname == playerInHand.Nickname);
								playerInHand.AllInEvInHand = allinEvData.AllinEv;
								playerInHand.AllInEvDiff = allinEvData.AllinEv - playerInHand.PotWonAtSd;
								playerInHand.WinAllInChance = allinEvData.WinChance;
							}

							wentToSdPlayers.ForEach(x => x.AllInEvInHand = allinEvResult.First(y => y.Nickname == x.Nickname).AllinEv);
						}
					}
				}
			}
			catch (LoadingBaseStatsException)
			{
				throw;
			}
			catch (Exception ex)
			{
				var exHhP = new HandProcessingException(this, ex);
				Logger.Main.LogExceptionUnique("in Process", exHhP, null, Gurock.SmartInspect.Level.Warning);
				throw exHhP;
			}
			return this;
		}
		#endregion
		#region --- Private methods ---

		private ActionInHand GetPreviousActionOrNull(Dictionary<string, List<ActionInHand>> playersActions, string nickname)
		{
			var playerActions = playersActions.GetValue(nickname);

			if (playerActions == null)
				return null;

			return playerActions.LastOrDefault();
		}

		/// <summary>
		/// The highest other bet minus the player's own, capped by the player's stack. For example,
		/// 2 in, facing 10, with stack 5 gives 5.
		/// </summary>
		private double GetAmountToCall(string nickname, Dictionary<string, CurrentActionData> curData)
		{
			return Math.Min(curData[nickname].Stacksize, curData.Values.Where(x => x.Player.Nickname != nickname).Max(it => it.BetAmount) - curData[nickname].BetAmount);
		}

		/// <summary>
		/// A fold has no follow-up. Otherwise the result is the first later action by someone else
		/// that is not a fold or is a repeat action.
		/// </summary>
		private ActionInHand GetAggressorAction(ActionInHand action, List<ActionInHand> actions)
		{
			if (action.Type == ActionTypes.Fold)
				return null;

			int aggressorAction = actions.IndexOf(action) + 1;

			while (aggressorAction < actions.Count)
			{
				if (actions[aggressorAction].Nickname != action.Nickname)
				{
					if (actions[aggressorAction].IsNotFirstIn || actions[aggressorAction].Type != ActionTypes.Fold)
					{
						return actions[aggressorAction];
					}
				}

				aggressorAction++;
			}

			return null;
		}

		/// <summary>
		/// Derives position from the button: heads-up the button is the small blind. Otherwise the
		/// distance counted back from the button shifts `1` by distance + 2, because `+` binds
		/// tighter than `&lt;&lt;`. For example, with the button at index 3 and the player at index
		/// 1, the distance is 2, giving 16.
		/// </summary>
		private Positions GetButPosition(PlayerInHand player)
		{
			if (Players.Count == 2)
			{
				return player.SeatNmb == ButtonSeatNmb ? Positions.SB : Positions.BB;
			}
			if (player.SeatNmb == ButtonSeatNmb)
			{
				return Positions.BTN;
			}
			int indexOfPlayer = Players.IndexOf(player);
			int indexOfBtn = Players.IndexOf(x => x.SeatNmb == ButtonSeatNmb);
			int btnDif = indexOfBtn - indexOfPlayer;
			if (indexOfBtn == Players.Count - 1)
			{
				if (indexOfPlayer == 0)
					return Positions.SB;
				else if (indexOfPlayer == 1)
					return Positions.BB;
			}
			else if (indexOfBtn == Players.Count - 2)
			{
				if (indexOfPlayer == Players.Count - 1)
					return Positions.SB;
				if (indexOfPlayer == 0)
					return Positions.BB;
			}

			if (btnDif == -1)
				return Positions.SB;

			if (btnDif == -2)
				return Positions.BB;

			return (Positions)(1 << GetDistanceAgainstClock(indexOfBtn, indexOfPlayer, Players.Count) + 2);
		}

		/// <summary>
		/// Walks forward from the current button, wrapping, to the first player with chips left;
		/// throws when none has.
		/// </summary>
		private PlayerInHand GetNextDynamicButton()
		{
			int buttonIndex = Players.IndexOf(x => x.Position == Positions.BTN);

			for (int i = 1; i < Players.Count; i++)
			{
				int seatIndex = buttonIndex + i;
				if (seatIndex >= Players.Count)
					seatIndex -= Players.Count;

				if (Players[seatIndex].StacksizeOnHandsEnd > 0)
					return Players[seatIndex];
			}

			throw new InvalidOperationException("Can't find next button");
		}

		/// <summary>
		/// Steps from `val2` back to `val1`, wrapping at `count`. For example, 2, 4 and 6 give 2 +
		/// 6 - 4 = 4.
		/// </summary>
		public int GetDistanceAgainstClock(int val1, int val2, int count)
		{
			if (val1 < val2)
				return val1 + count - val2;
			return val1 - val2;
		}

		/// <summary>
		/// Range of amounts a player could have put in, by action type. A raise's lower end is
		/// twice the previous non-fold amount, or 2 big blinds when there is none, capped by the
		/// effective stack.
		/// </summary>
		private Range GetVpipedAmountRange(ActionInHand action)
		{
			switch (action.Type)
			{
				case ActionTypes.Fold:
				case ActionTypes.Call:
					return new Range(Math.Min(action.AmountToCall, action.Stacksize), action.Stacksize);
				case ActionTypes.Bet:
					return new Range(BBAmount, action.EffStacksizeAmongVpiped);
				case ActionTypes.Check:
					return new Range(0, action.EffStacksizeAmongVpiped);
				case ActionTypes.Raise:
					if (action.PreviousNonFoldAction != null)
						return new Range(Math.Min(2*action.PreviousNonFoldAction.AmountEff, action.EffStacksize).RoundDeviation(),action.EffStacksize);
					else
						return new Range(Math.Min(2 * BBAmount, action.EffStacksize).RoundDeviation(), action.EffStacksize);
			}
			throw new ArgumentException();
		}

		/// <summary>
		/// No-limit doubles the raise; limit adds one big bet.
		/// </summary>
		private double GetPlayersAmountToCallIfRaise(double raiseAmount)
		{
			if (!IsLimit)
				return raiseAmount * 2;
			return raiseAmount + 2 * BBAmount;
		}

		/// <summary>
		/// Get player by nickname
		/// </summary>
		/// <param name="nickname">player's nickname</param>
		/// <returns></returns>
		public PlayerInHand GetPlayer(string nickname)
		{
			if (nickname == null)
				return null;

			// `SingleOrDefault` throws if two players share the nickname.
			return Players.SingleOrDefault(p => p.Nickname == nickname);
		}

		public PlayerInHand GetUser()
		{
			return Players.SingleOrDefault(p => p.Nickname == Heroname);
		}

		public StreetData GetStreetData(Streets street)
		{
			// Preflop is index 0 and later streets sit at enum value minus 2. This relies on
			// `StreetDatas` holding streets in order without gaps; null is returned when the list
			// is shorter.
			int streetIndex = street == Streets.Preflop ? 0 : (int)street - 2;
			if (StreetDatas.Count <= streetIndex)
				return null;

			return StreetDatas[streetIndex];
		}

		public List<Card> GetCardsOnStreet(Streets street)
		{
			// Preflop and streets not yet reached have no cards. The flop returns all its board
			// cards, while turn and river return one card each.
			if (LastStreet < street || street == Streets.Preflop)
				return null;

			var prefStreetData = GetStreetData(street);

			if (street == Streets.Flop)
				return prefStreetData.BoardCards ?? new List<Card>();

			return new List<Card>() { prefStreetData.BoardStreetCard };
		}

		public List<Card> GetCardsOnBoard(Streets street)
		{
			List<Card> cardList = new List<Card>();

			// Collects board cards street by street from the flop up to the requested street.
			for (int i = (int)Streets.Flop; i <= (int)street; i++)
			{
				cardList.AddRange(GetCardsOnStreet((Streets)i));
			}

			return cardList;
		}

		public PlayerInHand GetHero()
		{
			return Heroname == null ? null : Players.FirstOrDefault(p => p.Nickname == Heroname);
		}

		public ActionInHand GetPlayersFirstAction(string nickname)
		{
			return GetStreetData(Streets.Preflop).Actions.FirstOrDefault(x => x.Nickname == nickname);
		}

		public ActionInHand GetPlayersLastAction(string nickname)
		{
			return GetAllActions().LastOrDefault(x => x.Nickname == nickname);
		}

		public IEnumerable<ActionInHand> GetPlayersActionsOnStreet(string nickname, Streets street)
		{
			return StreetDatas.FirstOrDefault(x => x.Street == street)?.Actions.Where(x => x.Nickname == nickname) ?? Enumerable.Empty<ActionInHand>();
		}

		public ActionInHand GetPlayersAction(string nickname, int actionIndex)
		{
			// `ElementAt` throws when the player has fewer actions than the index asks for.
			return GetAllActions().Where(x => x.Nickname == nickname).ElementAt(actionIndex);
		}

		public ActionInHand GetPlayersLastActionOnStreet(string nickname, Streets street)
		{
			var streetData = StreetDatas.FirstOrDefault(x => x.Street == street);

			if (streetData != null)
				return streetData.Actions.LastOrDefault(x => x.Nickname == nickname);

			return null;
		}

		public IEnumerable<ActionInHand> GetAllActions()
		{
			return StreetDatas.SelectMany(x => x.Actions);
		}

		public List<string> GetPlayersOnStreet(Streets street)
		{
			var streetData = GetStreetData(street);
			return streetData?.GetPlayersOnStreet().ToList();
		}

		public double GetLimit()
		{
			return IsTourney ? TournamentInfo.BuyIn : BBAmount;
		}

		public StreetData GetOrCreateStreetData(Streets street)
		{
			StreetData streetData = StreetDatas.FirstOrDefault(x => x.Street == street);
			if(streetData == null)
			{
				StreetDatas.Add(streetData = new StreetData() { Street = street });
			}
			return streetData;
		}

		public byte GetPlayersLeftBeforeLastAction()
		{
			// Before any action, every player is treated as still in.
			return LastAction?.PlayersLeftInHand ?? (byte)Players.Count;
		}


		public double GetInitialPot()
		{
			// Dead money at the start: each player's ante plus any small blind posted out of
			// queue.
			return Players.Sum(p => Ante + (p.PostedSmallBlindOutOfQueue ? SBAmount : 0));
		}


		public bool IsLastActionHerosFold()
		{
			if (LastAction == null)
				return false;
			return LastAction.Nickname == HeroPlayerByConfig?.Nickname && LastAction.Type == ActionTypes.Fold;
		}

		public Hand CloneByParsingHh()
		{
			// Re-parses and re-processes the raw text with the history's format room, and returns
			// null on failure.
			return FromHandHistory(HH, HH.GetStrokes(), room: HhFormatRoom);
		}

		/// <summary>
		/// Keeps the given action and deletes everything after it on all streets; emptied streets
		/// stay in the list.
		/// </summary>
		public void RemoveActionUntil(ActionInHand lastAction)
		{
			bool needRemove = false;

			foreach (var streetData in StreetDatas)
			{
				foreach (var action in streetData.Actions.ToList())
				{
					if (action == lastAction)
					{
						needRemove = true;
						continue;
					}
					if (needRemove)
					{
						streetData.Actions.Remove(action);
					}
				}
			}

			LastAction = lastAction;
			LastStreetWithAction = lastAction.Street;
		}

		/// <summary>
		/// Drops streets after `lastStreet`. `LastAction` becomes the last action of the remaining
		/// streets and must not be null afterwards.
		/// </summary>
		public void RemoveAllStreetDatasUntil(Streets lastStreet)
		{
			foreach (var streetData in StreetDatas.ToList())
			{
				if (streetData.Street > lastStreet)
				{
					StreetDatas.Remove(streetData);
					continue;
				}

				if (streetData.Actions.Count > 0)
					LastAction = streetData.Actions.Last();
			}

			LastStreet = lastStreet;
			LastStreetWithAction = LastAction.Street;
		}

		public void RemoveAllStreetDatas()
		{
			StreetDatas.Clear();

			LastStreet = Streets.Preflop;
			LastStreetWithAction = Streets.Preflop;
			IsInInitialState = true;
		}

		public double GetTotalBetInHand(PlayerInHand player)
		{
			// A small blind posted out of queue is dead money, so it is left out of a player's bet
			// total.
			return player.InvestmentInHand - (player.PostedSmallBlindOutOfQueue ? SBAmount : 0);
		}
		
		public void LogInitialState(Gurock.SmartInspect.Session ses)
		{
			// Logs only members marked with `InitialAttribute`.
			ses.LogObjectByAttrtibutes("hand[Initial]", this, new[] { typeof(InitialAttribute) });
		}

		public bool Hits(GameType GameType)
		{
			return GameType.Hits(this);
		}

		#endregion

		public void RemoveSitoutedPlayers()
		{
			// Sitting-out players are removed, and the hero among them is remembered.
			Players.RemoveAll(it =>
			{
				if (it.IsSittingOut)
				{
					if (it.IsHero)
						HeroPlayerSitOuted = it;
					return true;
				}
				return false;
			});
		}

		/// <summary>
		/// Rounds a stack to a standard buy-in: below 45 big blinds gives 40, below 80 gives 50,
		/// otherwise 100. For example, with big blind 1, a stack of 60 gives 50.
		/// </summary>
		public double GetNearestStackStrategyStacksize(double stacksize)
		{
			if (stacksize < BBAmount * 45)
				return 40 * BBAmount;
			if (stacksize < BBAmount * 80)
				return 50 * BBAmount;
			return 100 * BBAmount;
		}

		public static Hand FromHandHistory(
			string hh,
			List<string> strokes=null,
			IRegHelper iRegHelper = null,
			Rooms? room = null,
			bool isDynamic = false)
		{
			// Wraps the text and never marks the hand partial; returns null on any failure.
			return FromHandHistory(new System.Text.StringBuilder(hh), strokes, iRegHelper, room, isDynamic, false);
		}

		public static Hand FromHandHistoryOrThrow(
			string hh,
			List<string> strokes=null,
			IRegHelper iRegHelper = null,
			Rooms? room = null,
			bool isDynamic = false)
		{
			// Unlike `FromHandHistory`, every parse or processing error reaches the caller.
			var parseResult = ParseHelper.Parse(hh, strokes, room);
			var hand = new Hand(parseResult, isDynamic, false);
			hand = hand.Process(iRegHelper ?? RegHelper);
			return hand;
		}

		public static Hand FromHandHistoryOrThrow(
		    StringBuilder hh,
		    List<string> strokes = null,
		    IRegHelper iRegHelper = null,
		    Rooms? room = null,
		    bool isDynamic = false)
		{
			HandParseResult parseResult = ParseHelper.Parse(hh, strokes, room);
			Hand hand = new Hand(parseResult, isDynamic, false);
			hand = hand.Process(iRegHelper ?? RegHelper);
			return hand;
		}

		public static Hand FromHandHistoryUnprocessed(StringBuilder hh, List<string> strokes = null, bool isPartial = false, Rooms? room = null)
		{
			// Builds the hand without processing it; strokes are split from the text when not
			// supplied.
			HandParseResult parseResult = ParseHelper.Parse(hh, strokes ?? hh.GetStrokes(), room: room);
			return new Hand(parseResult, false, isPartial);
		}
		public static Hand FromHandHistory(
			StringBuilder hh,
			List<string> strokes=null,
			IRegHelper iRegHelper = null,
			Rooms? room = null,
			bool isDynamic = false,
			bool isPartial = false)
		{
			// `HandProcessingException` is swallowed because `Process` has already logged it;
			// other failures are logged here. Both return null.
			try
			{
				HandParseResult parseResult = ParseHelper.Parse(hh, strokes, room);
				Hand hand = new Hand(parseResult, isDynamic, isPartial);
				hand = hand.Process(iRegHelper ?? RegHelper);
				return hand;
			}
			catch (HandProcessingException)
			{
				//ignore
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in Hand.FromHandHistory", ex, null, Gurock.SmartInspect.Level.Warning);
			}
			return null;
		}

		public static Hand FromDatabaseHh(int handDatabaseId, Rooms room, string hh, IRegHelper iRegHelper = null)
		{
			try
			{
				HandParseResult parseResult = ParseHelper.Parse(new System.Text.StringBuilder(hh), hh.GetStrokes(), room);
				// Same as `FromHandHistory`, but records the database id on the hand before
				// processing.
				var hand = new Hand(parseResult, false, false)
				{
					IdInDatabase = handDatabaseId
				};
				hand = hand.Process(iRegHelper ?? RegHelper);
				return hand;
			}
			catch (HandProcessingException)
			{
				//ignore
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in Hand.FromDatabaseHh", ex, null, Gurock.SmartInspect.Level.Warning);
			}
			return null;
		}

		public static int EstimateTableSize(HandParseResult parseResult)
		{
			// Only WinningPokerNetwork gets an estimate, taken from the highest seat number; every
			// other room is assumed to seat 10. For example, a highest seat of 7 gives 9.
			if (parseResult.Room != Rooms.WinningPokerNetwork)
				return 10;
			int maxPosition = parseResult.PlayersParseData.Max(x => x.SeatNmb);
			if (maxPosition == 2)
				return 2;
			if (maxPosition <= 6)
				return 6;
			if(maxPosition <= 9)
				return 9;
			return 10;
		}

		static Hand()
		{
			// Creates the shared helpers the static factories use.
			ParseHelper = new ParseHelper();
			RegHelper = Workflow.Get<IRegHelper>();
		}
	}
}
