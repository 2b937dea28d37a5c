using System;
using Range = ZenreVex.Common.Range;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ProtoBuf;
using static System.FormattableString;

namespace ZenreVex.Model
{
    [Config]
    [ViewModel(typeof(ConfigGameTypesViewModel))]
    [Serializable]
    [ProtoContract]
    public class ConfigGameTypes : SingleFileObject<ConfigGameTypes>, IHasDefault<ConfigGameTypes>
    {
        /// <summary>
        /// Backing field for I; it stays null until the first read of I, which builds an instance
        /// and replaces it with the result of Load.
        /// </summary>
        private static ConfigGameTypes _i;
        /// <summary>
        /// Loads lazily on first use and then keeps that instance.
        /// </summary>
        public static ConfigGameTypes I => _i ?? (_i = new ConfigGameTypes().Load());

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeOption GetGameType(int gameTypeOptionId)
        {
            // Returns the first option whose Id matches, or null when none does, so callers must
            // handle a missing id.
            return GameTypes.FirstOrDefault(x => x.Id == gameTypeOptionId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeOption GetGameTypeOrThrow(int gameTypeOptionId)
        {
            GameTypeOption gameType = GetGameType(gameTypeOptionId);
            // A null from GetGameType means no option has this id, and that becomes an
            // InvalidOperationException naming the id.
            if (gameType == null)
            {
                throw new InvalidOperationException(Invariant($"Gametype with id = {gameTypeOptionId} not found"));
            }
            return gameType;
        }

        [ProtoMember(1)]
        public List<GameTypeOption> GameTypes;

        public GameTypeOption FirstGameType => GameTypes.FirstOrDefault();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<GameTypeOption> GetSubtypes(GameTypeOption gameTypeOption)
        {
            // An option matches when its GameType is a subtype of the given one. NotEqual is
            // applied against the given option before the subtype test, and a null GameTypes list
            // would fail here.
            return GameTypes.NotEqual(gameTypeOption).Where(x => x.GameType.IsSubtypeOf(gameTypeOption.GameType));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<GameType> GetParentGametypes(GameType gameType)
        {
            // The test runs the other way from GetSubtypes: each collected GameType is kept when
            // the given gameType is a subtype of it. NotEqual is applied against gameType first.
            return GameTypes.Select(x => x.GameType).NotEqual(gameType).Where(gameType.IsSubtypeOf);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsGameTypeIdValid(int id)
        {
            return GameTypes.Any(x => x.Id == id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPopupProfileId(GameType gameType)
        {
            // Only the first option with an equal GameType counts, so if two options share a
            // GameType the later one's profile ids are never returned.
            GameTypeOption gameTypeOption = GameTypes.FirstOrDefault(x => x.GameType.Equals(gameType));
            if (gameTypeOption == null)
            {
                // Zero is returned as the fallback profile id when no option has this GameType.
                return 0;
            }

            return gameTypeOption.PopupProfileId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHudProfileId(GameType gameType)
        {
            // Same first-match lookup as GetPopupProfileId, but reading HudProfileId.
            GameTypeOption gameTypeOption = GameTypes.FirstOrDefault(x => x.GameType.Equals(gameType));
            if (gameTypeOption == null)
            {
                return 0;
            }

            return gameTypeOption.HudProfileId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateRequiresPopupDialog(bool value)
        {
            // Returning early when the value is unchanged skips Save, so repeated events with the
            // same result cause no file write.
            if (RequiresProfilesDialog == value)
            {
                return;
            }

            RequiresProfilesDialog = value;
            Save();
        }

        /// <summary>
        /// Stored as proto field 2 and written to disk by UpdateRequiresPopupDialog each time its
        /// value changes.
        /// </summary>
        [ProtoMember(2)]
        public bool RequiresProfilesDialog;

        [ProtoMember(3)]
        public ExpirableList<GameTypeOption> PreviousGameTypesInPopup;

        [ProtoMember(4)]
        public ExpirableList<GameTypeOption> PreviousGameTypesInHud;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigGameTypes Default()
        {
            // Builds eight options with ids 1 to 8: ids 1 to 4 match hands with 3 to 10 players
            // and ids 5 to 8 match exactly 2 players, split across cash, tourney, cap and limit.
            // Only option 4 gets filled-in FishRegOption ranges, ids 1 to 3 pass null, and ids 5
            // to 8 get an empty FishRegOption.
            return new ConfigGameTypes
            {
                GameTypes = new List<GameTypeOption>
                {
                    new GameTypeOption(1, "NL Cash 3-10 max", new GameType { PlayersInHandRange = new Range(3, 10) }, "Simple HUD", "Cash 6max", null),
                    new GameTypeOption(2, "Tourney 3-10 max", new GameType { IsTourney = true, IsCash = false, PlayersInHandRange = new Range(3, 10) }, "Simple HUD", "Cash 6max", null),
                    new GameTypeOption(3, "Cap 3-10 max", new GameType { IsCap = true, PlayersInHandRange = new Range(3, 10) }, "Simple HUD", "Cash 6max", null),
                    new GameTypeOption(4, "Limit 3-10 max", new GameType { IsNoLimitOrPotLimit = false, IsLimit = true, PlayersInHandRange = new Range(3, 10) }, "Simple HUD", "Simple Popup", new FishRegOption
                    {
                        LimpRange = new Range(0, 2),
                        VpipRange = new Range(20, 40),
                        PfrRange = new Range(15, 30),
                        VpipPfrDifference = new Range(0, 15)
                    }),
                    new GameTypeOption(5, "NL Cash HU", new GameType { PlayersInHandRange = new Range(2, 2) }, "Simple HUD", "Simple Popup", new FishRegOption()),
                    new GameTypeOption(6, "Tourney HU", new GameType { IsTourney = true, IsCash = false, PlayersInHandRange = new Range(2, 2) }, "Simple HUD", "Simple Popup", new FishRegOption()),
                    new GameTypeOption(7, "Cap HU", new GameType { IsCap = true, PlayersInHandRange = new Range(2, 2) }, "Simple HUD", "Simple Popup", new FishRegOption()),
                    new GameTypeOption(8, "Limit HU", new GameType { IsNoLimitOrPotLimit = false, IsLimit = true, PlayersInHandRange = new Range(2, 2) }, "Simple HUD", "Simple Popup", new FishRegOption())
                }
            };
        }

        /// <summary>Keeps RequiresProfilesDialog in step with the profiles created, cloned and deleted.</summary>
        public void SubscribeToProfileEvents()
        {
            // Created and Cloned events share handler names. For Cloned events, overload
            // resolution picks the overload that takes MultiEntityClonedEventArgs and reads the Id
            // from its Clon.
            var events = Workflow.EventAggregator;
            events.GetEvent<MultiEntityDeleted<PopupProfile>>().Subscribe(PopupProfileDeleted);
            events.GetEvent<MultiEntityCreated<PopupProfile>>().Subscribe(PopupProfileCloned);
            events.GetEvent<MultiEntityCloned<PopupProfile>>().Subscribe(PopupProfileCloned);
            events.GetEvent<MultiEntityDeleted<HudProfile>>().Subscribe(HudProfileDeleted);
            events.GetEvent<MultiEntityCreated<HudProfile>>().Subscribe(HudProfileCloned);
            events.GetEvent<MultiEntityCloned<HudProfile>>().Subscribe(HudProfileCloned);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopupProfileDeleted(PopupProfile x)
        {
            // The flag becomes true when no option refers to the affected profile's id. For
            // example, deleting popup profile 7 while some option still has PopupProfileId 7 gives
            // Any true, so the flag is set to false.
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Id == y.PopupProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopupProfileCloned(PopupProfile x)
        {
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Id == y.PopupProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopupProfileCloned(MultiEntityClonedEventArgs<PopupProfile> x)
        {
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Clon.Id == y.PopupProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HudProfileDeleted(HudProfile x)
        {
            // HUD events compare HudProfileId but write the same RequiresProfilesDialog flag as
            // the popup handlers, so the most recent event of either kind decides its value.
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Id == y.HudProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HudProfileCloned(HudProfile x)
        {
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Id == y.HudProfileId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HudProfileCloned(MultiEntityClonedEventArgs<HudProfile> x)
        {
            UpdateRequiresPopupDialog(!GameTypes.Any(y => x.Clon.Id == y.HudProfileId));
        }
    }

    [ProtoContract]
    public class FishRegOption
    {
        [ProtoMember(1)]
        public Range VpipRange;

        [ProtoMember(2)]
        public Range PfrRange;

        [ProtoMember(3)]
        public Range VpipPfrDifference;

        [ProtoMember(4)]
        public Range LimpRange;

        [ProtoMember(5)]
        public int MinHandsCount;

        [ProtoMember(6)]
        public int MinHandsCountToBeReg;

        public bool IsReg(BaseStats stats)
        {
            // Reaching MinHandsCount classifies the player as reg before any range is checked.
            // With Default, that threshold is 20000 hands.
            if (stats.Hands >= MinHandsCount)
            {
                return true;
            }

            // All four ranges must hold, with the VPIP minus PFR gap computed here. Under Default,
            // VPIP 25, PFR 20 and limp 1 give a gap of 5, so every range matches. The result then
            // depends on MinHandsCountToBeReg: 100 hands gives true and 40 hands gives false.
            if (VpipRange.Contains(stats.Vpip) && PfrRange.Contains(stats.Pfr) && LimpRange.Contains(stats.Limp) && VpipPfrDifference.Contains(stats.Vpip - stats.Pfr))
            {
                return stats.Hands >= MinHandsCountToBeReg;
            }

            // Any stat outside its range gives false when the player is below MinHandsCount.
            return false;
        }

        /// <summary>
        /// Each read of Default builds a new FishRegOption, so changing the returned object never
        /// alters later defaults.
        /// </summary>
        public static FishRegOption Default => new FishRegOption
        {
            MinHandsCountToBeReg = 50,
            VpipRange = new Range(0, 30),
            PfrRange = new Range(0, 25),
            VpipPfrDifference = new Range(0, 8),
            LimpRange = new Range(0, 2),
            MinHandsCount = 20000
        };
    }
}
