using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    public class ActionProfitData
    {
        /// <summary>
        /// Profit for one action, with its dispersion across hands.
        /// </summary>
        public double ActionProfit;

        public double Dispersion;

        /// <summary>
        /// Атрибут для хранения списка прибылей на руках, для каждой из которых стоял popup
        /// </summary>
        public List<double> ProfitByHands;
    }
}
