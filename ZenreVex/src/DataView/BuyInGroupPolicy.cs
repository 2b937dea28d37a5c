/*
 * Groups a tournament summary by its buy-in, ignoring the summary itself. The key is a BuyinRake
 * holding the net buy-in (buy-in minus rake), the rake and the tournament's currency. For example,
 * buy-in 11 and rake 1 give BuyIn 10 and Rake 1, both rounded to two places.
 */
using System;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class BuyInGroupPolicy : ITournamentSummaryGroupPolicy
    {
        #region Methods

        public object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            var buyinRake = new BuyinRake();

            buyinRake.BuyIn = tournamentInfo.BuyIn.HasValue
                ? ((double)(tournamentInfo.BuyIn - tournamentInfo.Rake).Value).Rounded(2)
                : (double?)null;

            // Rake is also gated on BuyIn, so a tournament with no buy-in gets both parts null.
            buyinRake.Rake = tournamentInfo.BuyIn.HasValue
                ? Math.Round((double)tournamentInfo.Rake, 2)
                : (double?)null;

            buyinRake.Currency = tournamentInfo.Currency;

            return buyinRake;
        }

        #endregion
    }
}
