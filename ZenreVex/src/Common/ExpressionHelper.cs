using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Evaluates a statistical expression: each filter id it uses stands for that filter's stat (cases per
    /// opportunities in percent, 0 without opportunities); the rest is a DataTable expression (+ - * / %, comparisons, AND OR NOT).
    /// </summary>
    public static class ExpressionHelper
    {
        public static object Evaluate(StatisticalExpression expression, GameTypeStatData stat) => Evaluate(expression, stat.GetStatData);

        /// <summary>With the stat data of each filter id given by statOf.</summary>
        public static object Evaluate(StatisticalExpression expression, Func<int, StatData> statOf) => Compute(expression, id => StatValue(statOf(id)));

        /// <summary>Null when there is no expression or data, or the expression fails.</summary>
        public static object TryEvaluate(StatisticalExpression expression, GameTypeStatData stat)
        {
            if (expression?.Value == null || stat == null)
                return null;
            try
            {
                return Evaluate(expression, stat);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>True when the expression over the map's stats gives true; false when it fails or gives anything else.</summary>
        public static bool TryEvaluate(this StatisticalExpression expression, PsdStatMap map)
        {
            try
            {
                return Evaluate(expression, id => map.Data.TryGetValue(id.GetFilterShortId(), out var data) ? data : null) is true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Evaluates with every filter at 50%, to check the expression and the type of its result.</summary>
        public static object TestEvaluate(StatisticalExpression expression) => Compute(expression, id => 50);

        static double StatValue(StatData data) => data == null || data.Opportunities == 0 ? 0 : data.Cases * 100d / data.Opportunities;

        static object Compute(StatisticalExpression expression, Func<int, double> valueOf)
        {
            var text = Regex.Replace(expression.Value, @"\b\d+\b", m => int.TryParse(m.Value, out var id) && expression.FiltersIds.Contains(id) ? valueOf(id).ToString("R", CultureInfo.InvariantCulture) : m.Value);
            return new DataTable { Locale = CultureInfo.InvariantCulture }.Compute(text, null);
        }
    }
}
