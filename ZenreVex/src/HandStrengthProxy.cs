/*
 * Holds an expression together with its named card cells, and lazily reports whether any cell
 * needs known cards.
 */
using ZenreVex.Model;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
    public class HandStrengthProxy
    {
		public string Exression;
        public bool IsSingleCellExpression;
		public Dictionary<string, HandStrengthCardCell> Cells;

        #region caching results
        /// <summary>
        /// Computed from Cells on first read and then cached, so cells added or changed afterwards
        /// do not update the result.
        /// </summary>
        private bool? requiresKnowCards;
        public bool RequiresKnowCards
        {
            get
            {
                if (!requiresKnowCards.HasValue)
                    requiresKnowCards = Cells.Values.Any(x => x.RequiresKnowCards);

                return requiresKnowCards.Value;
            }
        }
        #endregion
    }
}
