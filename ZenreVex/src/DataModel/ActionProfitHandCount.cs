namespace ZenreVex.DataModel
{
    public class ActionProfitHandCount
    {
        /// <summary>
        /// Атрибут, хранящий суммарную прибыль для действия.
        /// </summary>
        public double TotalActionProfit;

        /// <summary>
        /// Атрибут, хранящий количество рук, на которых был действие
        /// </summary>
        public int HandsCount;

        /// <summary>
        /// Атрибут, хранящий среднюю прибыль для действия.
        ///Данные получаются как отношение(TotalActionProfit) к (HandsCount)
        /// </summary>
        public double ActionProfitAverage => TotalActionProfit / HandsCount;

        /// <summary>
        /// Метод для обновления/получения(в зависимости с какой точки вызывать) количества рук (HandsCount) и общей прибыли для действия(TotalActionProfit)
        /// </summary>
        /// <param name="actionProfit"></param>
        /// <returns></returns>
        public ActionProfitHandCount Increment(double actionProfit)
        {
            TotalActionProfit += actionProfit;
            HandsCount++;

            return this;
        }
    }
}
