/*
 * Holds light player records and the counters used to derive VPIP and PFR percentages, each
 * computed once on first read and then cached.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public class PlayerStatisticsDataLight : IGetCharacterticString
    {
        public string Nickname
        {
            get;
            set;
        }

        public Rooms Room
        {
            get;
            set;
        }

        public int Hands
        {
            get;
            set;
        }

        /// <summary>
        /// The argument is ignored; the nickname serves as the characteristic string.
        /// </summary>
        public string GetCharString(object obj)
        {
            return this.Nickname;
        }
    }

    public class RegDefineStats
    {
        public NicknameRoom NicknameRoom;

        public int Hands;

        public int HandsVpip;

        public int HandsPfr;

        public Lazy<double> lazyPfr; 

        public double Vpip
        {
            get
            {
                return this.lazyVpip.Value;
            }
            
        }

        public double Pfr
        {
            get
            {
                return this.lazyPfr.Value;
            }
        }

        private Lazy<double> lazyVpip;

        /// <summary>
        /// The Lazy values are computed on the first read of Vpip or Pfr, so later changes to the
        /// counters are not reflected.
        /// </summary>
        public RegDefineStats()
        {
            lazyVpip = new Lazy<double>(CalcVpip);
            lazyPfr = new Lazy<double>(CalcPfr);
        }

        /// <summary>
        /// Rounds the ratio to two decimals before scaling, giving whole percents: 100 of 300 hands
        /// gives 0.33, about 33; zero hands gives 100.
        /// </summary>
        private double CalcVpip()
        {
            if (this.Hands == 0)
                return 100;
            return Math.Round((double)this.HandsVpip / (double)this.Hands, 2) * 100;
        }

        private double CalcPfr()
        {
            if (this.Hands == 0)
                return 100;
            return Math.Round((double)this.HandsPfr / (double)this.Hands, 2) * 100;
        }
    }
}
