/*
 * Accumulates tournament money results in one currency: prizes, buy-ins, finished count, hands and
 * ROI. Roi is the running mean of each tournament's (prize - buy-in) / buy-in, not NetWon /
 * BuyIns. Each update therefore rescales it by CompletedTournamentsCount. Finishing raises the
 * count, while bounties and rebuys shift the mean without changing the count. The Add overloads
 * merge another aggregate or fold in one tournament summary.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ProtoBuf;
using ProtoBuf.Meta;

namespace ZenreVex.DataModel {

    [ProtoContract]
    public class TournamentsWinData{

        [ProtoMember(1)]
        public double Prizes { get; private set; }

        [ProtoMember(3)]
        public double BuyIns { get; private set; }

        [ProtoMember(4)]
        public int CompletedTournamentsCount { get; private set; }

        [ProtoMember(5)]
        public int HandsCount { get; set; }


        [ProtoMember(6)]
        public double Roi { get; private set; }

        public Poker.Currencies Currency{ 
            get { return ConfigCurrencies.I.MainCurrency; }
        }

        public double RoiInPercents { 
            get{ 
                if (!double.IsNaN(Roi))
                    return Roi*100d;
                return 0; 
            }
        }

        public double NetWon => Prizes - BuyIns;

        public void OnFinishedTournament(double prize, double buyInSum){
            if (buyInSum > 0){
                Prizes += prize;
                BuyIns += buyInSum;
                // Running-mean step. Tournaments of (prize 30, buy-in 10) then (0, 20) give ratios
                // 2 and -1, so Roi is 0.5, while NetWon / BuyIns is 0. A zero buy-in still
                // increases the count.
                Roi = (Roi * CompletedTournamentsCount + (prize - buyInSum) / buyInSum) / (CompletedTournamentsCount + 1);
            }
            CompletedTournamentsCount++;
        }


        public void AddBounty(double bounty, double buyIn){
            if (buyIn > 0){
                Prizes += bounty;
                if (CompletedTournamentsCount > 0)
                    Roi = (Roi*CompletedTournamentsCount + bounty/buyIn)/(CompletedTournamentsCount);
            }
        }

        public void OnDidRebuy(double buyIn){
            if (buyIn > 0){
                BuyIns += buyIn;
                if (CompletedTournamentsCount > 0)
                    Roi = (Roi*CompletedTournamentsCount - 1)/(CompletedTournamentsCount);
            }
        }

        public void Add(TournamentsWinData data){
            if (data.BuyIns > 0){
                Prizes += data.Prizes;
                BuyIns += data.BuyIns;
                if (CompletedTournamentsCount + data.CompletedTournamentsCount > 0)
                    Roi = (Roi * CompletedTournamentsCount + data.Roi * data.CompletedTournamentsCount) / (CompletedTournamentsCount + data.CompletedTournamentsCount);
            }
            CompletedTournamentsCount += data.CompletedTournamentsCount;
            HandsCount += data.HandsCount;
        }

        public TournamentsWinData Add(PlayerTournamentSummary summary, TournamentInfo tournamentInfo, Currencies currency){
            if (summary == null)
                throw new ArgumentNullException("summary");

            if (tournamentInfo == null)
                throw new ArgumentNullException("tournamentInfo");

            var prize = summary.Prize.ConvertCurrencies(tournamentInfo.Currency, currency);

            // A null total counts as 0. That skips the money and ROI update but still counts the
            // tournament and its hands.
            var buyInSum = summary.TotalMoneyInvested(tournamentInfo)?? 0;
            var buyIn = buyInSum.ConvertCurrencies(tournamentInfo.Currency, currency);
            if (buyIn > 0){
                Prizes += prize;
                BuyIns += buyIn;
                Roi = (Roi * CompletedTournamentsCount + (prize - buyIn) / buyIn) / (CompletedTournamentsCount + 1);
            }

            CompletedTournamentsCount++;
            HandsCount += summary.HandsCount;

            return this;
        }

    }

}
