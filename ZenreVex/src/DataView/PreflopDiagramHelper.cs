/*
 * Converts between cell numbers of the 13×13 preflop grid (row * 13 + column, 0 to 168), row and
 * column indexes, and hand text such as "AKs", and attaches the grid-line and rank-label adorners
 * to a diagram. Index 0 is the ace along both axes; cells above the diagonal are suited, cells
 * below it are offsuit, and cells on it are pairs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public static class PreflopDiagramHelper
    {
        /// <summary>
        /// Sets AdornerLayer control bitween lines and markers for Preflop diagram based on size parameters
        /// </summary>
        /// <param name="diagramControl"></param>
        /// <param name="size">size, shows what to show in diagram and how much scaling is</param>
        public static void SetAdorners(System.Windows.FrameworkElement diagramControl, PreflopDiagramSize size)
        {
            // Nothing is added or removed when no adorner layer exists above the control.
            AdornerLayer adl = AdornerLayer.GetAdornerLayer(diagramControl);

            if (adl == null)
                return;

            // Existing adorners are removed first so repeated calls replace them rather than stack
            // them.
            diagramControl.RemoveAdornersByType(typeof(PreflopDiagramT5Lines));
            diagramControl.RemoveAdornersByType(typeof(PreflopDiagramCardsMarkers));

            if (size.ShowGridLines)
                adl.Add(new PreflopDiagramT5Lines(diagramControl));
            if (size.ShowCardMarkers)
                adl.Add(new PreflopDiagramCardsMarkers(diagramControl));
        }

        public static string ToPreflopcellAbbr(this int cellNmb)
        {
            // The quotient is passed as the first argument, so cell 13 gives (1, 0), which reads
            // "AKo".
            int col = cellNmb / 13;
            int row = cellNmb % 13;
            return ToPreflopCellAbbr(col, row);
        }

        public static string ToPreflopCellAbbr(int row, int col)
        {
            string cards = "23456789TJQKA";
            string first = "";               
            string second = "";              
            string suit = "";
            // Index 12 - n maps 0 to 'A' and 12 to '2'; for example, (0, 1) gives "AKs" and (0, 0)
            // gives "AA" with no suffix.
            if (row > col)
            {                                
                first = cards[(12 - col)].ToString(CultureInfo.InvariantCulture);
                second = cards[(12 - row)].ToString(CultureInfo.InvariantCulture);
                suit = "o";
            }
            else if (row < col)
            {
                first = cards[(12 - row)].ToString(CultureInfo.InvariantCulture);
                second = cards[(12 - col)].ToString(CultureInfo.InvariantCulture);
                suit = "s";
            }
            else
            {
                first = cards[(12 - col)].ToString(CultureInfo.InvariantCulture);
                second = first;
            }
            return first + second + suit;
        }

        public static int GetCellNmb(string cards)
        {
            return new PocketCards(cards).GetPreflopCellNmb();
        }

        public static int GetCellNmbFromAJs(string cards)
        {
            string cardsOder = "AKQJT98765432";

            bool suuited = cards.EndsWith("s");
            int first = cardsOder.IndexOf(cards[0]);
            int second = cardsOder.IndexOf(cards[1]);

            // Suited keeps the first rank as the row: "AJs" gives A = 0 and J = 3, so cell 3,
            // while "AJo" swaps them to cell 39. Pairs take the offsuit branch, so "TT" gives 56.
            return suuited ? GetCellNmb(first, second) : GetCellNmb(second, first);
        }

        public static int GetCellNmb(int row, int column)
        {
            return row * 13 + column;
        }

        public static int GetCellWeight(int cellNmb)
        {
            int row = cellNmb / 13;
            int column = cellNmb % 13;
            // Returns the number of card combinations a cell covers: 6 for a pair, 12 for offsuit
            // and 4 for suited.
            if (row == column)
                return 6;
            if (row > column)
                return 12;
            if (row < column)
                return 4;

            throw new ArgumentException(cellNmb.ToString());
        }

        //Get stats column from cell number
        public static int GetColumn(int cellNmb)
        {
            return cellNmb % 13;
        }

        //Returs stats row from cell number
        public static int GetRow(int cellNmb)
        {
            return cellNmb / 13;
        }
    }
}
