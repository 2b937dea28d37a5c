/*
 * Holds the tournament details attached to a hand, each behind a plain get/set property, and
 * builds them from parsed data where a missing value falls back to a default. BuyInWithRake is
 * derived on each read and is the amount that GameTypeInHand.Hits compares against a filter's
 * buy-in.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    public class HandTournamentInfo
    {
        private int tournamentId;
        private double buyIn;
        private double rake;
        private TournamentSpeedTypes speedType;
        private int tableSize;
        private Currencies currency;
        private bool hasBounty;
        private SpecialTournamentInfo specialTournamentInfo;
        private bool isDoubleOrNothing;
        private bool isShootout;

        public int TournamentId
        {
            get => tournamentId;
            set => tournamentId = value;
        }

        public double BuyIn
        {
            get => buyIn;
            set => buyIn = value;
        }

        public double Rake
        {
            get => rake;
            set => rake = value;
        }

        /// <summary>
        /// Computed, not stored: BuyIn 10 with Rake 1 gives 11, and changing either property
        /// changes the result.
        /// </summary>
        public double BuyInWithRake => BuyIn + Rake;

        public TournamentSpeedTypes SpeedType
        {
            get => speedType;
            set => speedType = value;
        }

        public int TableSize
        {
            get => tableSize;
            set => tableSize = value;
        }

        public Currencies Currency
        {
            get => currency;
            set => currency = value;
        }

        public bool HasBounty
        {
            get => hasBounty;
            set => hasBounty = value;
        }

        public SpecialTournamentInfo SpecialTournamentInfo
        {
            get => specialTournamentInfo;
            set => specialTournamentInfo = value;
        }

        public bool IsDoubleOrNothing
        {
            get => isDoubleOrNothing;
            set => isDoubleOrNothing = value;
        }

        public bool IsShootout
        {
            get => isShootout;
            set => isShootout = value;
        }

        /// <summary>
        /// Table size comes from the caller rather than from data, and a null tableSize gives 10.
        /// </summary>
        public static HandTournamentInfo FromParsedData(TournamentInfoParsed data, int? tableSize)
        {
            // Missing parsed values default to id 0, buy-in and rake 0, Regular speed, Dollar
            // currency and false flags, while SpecialTournamentInfo is assigned as given,
            // including when it is null.
            return new HandTournamentInfo()
            {
                TournamentId = data.TournamentId ?? 0,
                BuyIn = data.BuyIn ?? 0,
                Rake = data.Rake ?? 0,
                SpeedType = data.SpeedType ?? TournamentSpeedTypes.Regular,
                TableSize = tableSize ?? 10,
                Currency = data.Currency ?? Currencies.Dollar,
                HasBounty = data.HasBounty ?? false,
                SpecialTournamentInfo = data.SpecialTournamentInfo,
                IsDoubleOrNothing = data.IsDoubleOrNothing ?? false,
                IsShootout = data.IsShootout ?? false
            };
        }
    }
}
