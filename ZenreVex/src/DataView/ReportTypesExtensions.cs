/*
 * Turns a ReportTypes value into display text from the Poker resource strings. GetName gives the
 * report's title and GetFirstColumnHeader gives the caption of its first column. Both are
 * stateless switches, and any value without a case throws NotImplementedException.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    using Poker = ZenreVex.Properties.Poker;

    public static class ReportTypesExtensions
    {
        /// <summary>
        /// Results and TournamentsResults share one title, so the text alone cannot tell those two
        /// reports apart. ReportViewModel calls this once in its constructor to set Name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetName(this ReportTypes reportType)
        {
            switch (reportType)
            {
                case ReportTypes.Positions:
                    return Poker.Positions;
                case ReportTypes.PositionsFullRing:
                    return Poker.PositionsFullRing;
                case ReportTypes.MultiTable:
                    return Poker.NumberOfTables;
                case ReportTypes.Rooms:
                    return Poker.Rooms;
                case ReportTypes.Results:
                case ReportTypes.TournamentsResults:
                    return Poker.Results;
                case ReportTypes.FishCount:
                    return Poker.NumberOfFishes;
                case ReportTypes.StackSizes:
                    return Poker.Stacksizes;
                case ReportTypes.Graphs:
                    return Poker.Graphs;
                case ReportTypes.BbAmount:
                    return Poker.BigBlindSize;
                case ReportTypes.BuyIns:
                    return Poker.BuyIns;
                case ReportTypes.LastTournaments:
                    return Poker.LastTournaments;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The header names what each report row is grouped by, which is not the same as the title.
        /// Positions and PositionsFullRing both use the singular Position, Results rows are game
        /// types and TournamentsResults rows are tournament types. Graphs and LastTournaments have
        /// a title above but no case here, so asking for their header throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFirstColumnHeader(this ReportTypes reportType)
        {
            switch (reportType)
            {
                case ReportTypes.Positions:
                case ReportTypes.PositionsFullRing:
                    return Poker.Position;
                case ReportTypes.Rooms:
                    return Poker.Room;
                case ReportTypes.MultiTable:
                    return Poker.NumberOfTables;
                case ReportTypes.Results:
                    return Poker.GameType;
                case ReportTypes.FishCount:
                    return Poker.NumberOfFishes;
                case ReportTypes.StackSizes:
                    return Poker.Stacksize;
                case ReportTypes.BbAmount:
                    return Poker.BigBlindSize;
                case ReportTypes.BuyIns:
                    return Poker.BuyIn;
                case ReportTypes.TournamentsResults:
                    return Poker.TournamentType;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
