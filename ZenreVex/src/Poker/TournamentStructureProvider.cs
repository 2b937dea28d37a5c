namespace ZenreVex.Poker
{
    /// <summary>
    /// Share of the prize pool (table size times buy-in) paid for a place in a sit-and-go.
    /// </summary>
    public static class TournamentStructureProvider
    {
        public static double GetPrizePercentage(Rooms room, HandTournamentInfo tournamentInfo, int place)
        {
            var tableSize = tournamentInfo.TableSize;
            if (tournamentInfo.IsDoubleOrNothing)
                return place <= tableSize / 2 ? 2d / tableSize : 0;

            double[] shares = tableSize <= 2 ? new[] { 1d } : tableSize <= 6 ? new[] { 0.65, 0.35 } : new[] { 0.5, 0.3, 0.2 };
            return place >= 1 && place <= shares.Length ? shares[place - 1] : 0;
        }
    }
}
