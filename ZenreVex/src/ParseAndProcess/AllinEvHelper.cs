/*
 * Estimates each all-in player's expected share of the pot by Monte Carlo simulation over random
 * board completions, using the HoldemHand library to parse cards and rank hands. CalculateAllinEv
 * first turns every player's pocket cards into a bitmask and collects them all as dead cards. It
 * then takes a fast path for two players in a single pot, or otherwise settles each side pot
 * separately. Results are written back into the AllinEvPlayerData objects it was given, which are
 * then returned, and SidePotData links pots to players by matching Pretenders against Nickname.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using HoldemHand;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class AllinEvHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<AllinEvPlayerData> CalculateAllinEv(List<AllinEvPlayerData> playerDatas, List<SidePotData> potDatas)
        {
            // Fixed trial count for each pot; every fraction below divides by it, so changing it
            // alters precision and run time but not the formulas.
            int handsToCalculate = 20000;
            ulong allCardsHand = 0;

            foreach (AllinEvPlayerData playerData in playerDatas)
            {
                playerData.CardsNum = HoldemHand.Hand.ParseHand(playerData.Cards.AbbreviationAhJs);
                // The union of all pocket cards is passed as dead cards, so no simulated board
                // reuses a card any player holds, including players outside the pot being
                // simulated.
                allCardsHand |= playerData.CardsNum;
            }

            if (playerDatas.Count == 2 && potDatas.Count == 1)
            {
                // A null Board means no community cards are known yet, so the whole board is
                // simulated.
                long boardHand = potDatas[0].Board != null ? (long) HoldemHand.Hand.ParseHand(potDatas[0].Board) : 0;
                AllinEvPlayerData firstPlayer = playerDatas[0];
                AllinEvPlayerData secondPlayer = playerDatas[1];

                double firstPlayerWon = 0;
                double secondPlayerWon = 0;
                double firstPlayerTied = 0;
                double secondPlayerTied = 0;

                // Each trial yields a five-card board that keeps the known board cards and avoids
                // the dead cards.
                foreach (ulong randomHand in HoldemHand.Hand.RandomHands((ulong) boardHand, allCardsHand, 5, handsToCalculate))
                {
                    uint firstHandValue = HoldemHand.Hand.Evaluate(firstPlayer.CardsNum | randomHand);
                    uint secondHandValue = HoldemHand.Hand.Evaluate(secondPlayer.CardsNum | randomHand);

                    if (firstHandValue > secondHandValue)
                        firstPlayerWon++;
                    else if (secondHandValue > firstHandValue)
                        secondPlayerWon++;
                    else
                    {
                        firstPlayerTied++;
                        secondPlayerTied++;
                    }
                }

                // Ties count half. Example: a pot of 100 with 9000 wins and 2000 ties in 20000
                // trials gives 100 * (9000 + 1000) / 20000 = 50. This path assigns AllinEv, while
                // the side-pot path adds to it.
                firstPlayer.AllinEv = (potDatas[0].PotSize) * (firstPlayerWon + 0.5 * firstPlayerTied) / handsToCalculate;
                secondPlayer.AllinEv = (potDatas[0].PotSize) * (secondPlayerWon + 0.5 * secondPlayerTied) / handsToCalculate;

                // WinChance counts outright wins only, so the same numbers give 45 percent.
                firstPlayer.WinChance = firstPlayerWon/handsToCalculate*100;
                secondPlayer.WinChance = secondPlayerWon/handsToCalculate*100;

                return playerDatas;
            }

            //definitions
            SidePotData mainPotData = potDatas.WithMaxValue(x => x.Pretenders.Count);

            // Each pot is settled on its own and its share is added to AllinEv, so a player's
            // total is the sum over the pots they contest; only the pot with the most pretenders,
            // picked above, sets WinChance.
            foreach (SidePotData potData in potDatas)
            {
                if (potData.Pretenders.Count == 1)
                {
                    // An uncontested pot goes whole to its single pretender; First throws if no
                    // player has that nickname.
                    playerDatas.First(x => x.Nickname == potData.Pretenders[0]).AllinEv += potData.PotSize;
                }
                else
                {
                    long boardHand = potData.Board != null ? (long) HoldemHand.Hand.ParseHand(potData.Board) : 0;
                    // Pretenders keep the order of potData.Pretenders, and that order indexes
                    // handsWon and handsTied.
                    List<AllinEvPlayerData> pretenders = potData.Pretenders.Select(x => playerDatas.First(y => y.Nickname == x)).ToList();
                    double[] handsWon = new double[pretenders.Count];
                    double[] handsTied = new double[pretenders.Count];

                    foreach (ulong randomHand in HoldemHand.Hand.RandomHands((ulong) boardHand, allCardsHand, 5, handsToCalculate))
                    {
                        List<uint> allHandValues = pretenders.Select(x => HoldemHand.Hand.Evaluate(x.CardsNum | randomHand)).ToList();
                        var maxHandValue = allHandValues.Max();
                        int tied = allHandValues.Count(x => x == maxHandValue);

                        for (int i = 0; i < allHandValues.Count; i++)
                        {
                            if (allHandValues[i] == maxHandValue)
                            {
                                // A sole best hand earns a full win and the scan stops, since no
                                // one else can share it.
                                if (tied == 1)
                                {
                                    handsWon[i]++;
                                    break;
                                }
                                // A split gives each tied player an equal fraction, for example
                                // 1/3 each when three tie, so one trial's credits always sum to
                                // one.
                                handsTied[i] += (double)1 / tied;
                            }
                        }
                    }

                    for (int i = 0; i < pretenders.Count; i++)
                    {
                        // Example: 5000 wins plus 1000 tie credit out of 20000 trials, in a pot of
                        // 60, adds 0.3 * 60 = 18.
                        pretenders[i].AllinEv += (handsWon[i] + handsTied[i])/handsToCalculate*potData.PotSize;

                        if (potData == mainPotData)
                            pretenders[i].WinChance = handsWon[i] / handsToCalculate * 100;
                    }
                }
            }
            return playerDatas;
        }
    }

    /// <summary>
    /// Holds one player's data: Nickname and Cards are supplied, CardsNum is filled in by
    /// CalculateAllinEv, and AllinEv and WinChance carry the results.
    /// </summary>
    public class AllinEvPlayerData
    {
        public string Nickname;
        public PocketCards Cards;
        /// <summary>
        /// Expected chips won, in the same units as PotSize; the side-pot path adds to it, so its
        /// starting value stays in the total.
        /// </summary>
        public double AllinEv;
        /// <summary>
        /// Percentage from 0 to 100 of trials won outright.
        /// </summary>
        public double WinChance;

        public ulong CardsNum;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"{Nickname} : {AllinEv}; {WinChance}%";
        }
    }

    /// <summary>
    /// One pot to be split: its size, the nicknames of the players contesting it, and the board
    /// cards known for it.
    /// </summary>
    public class SidePotData
    {
        public double PotSize;
        public List<string> Pretenders;
        public string Board;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"{PotSize};{Pretenders.AggregateToStr(";")}";
        }
    }
}
