/*
 * Holds shared WPF fonts as static members so callers reuse one instance instead of building their
 * own. The static constructor builds all four Typeface values up front (bold Tahoma, regular
 * Roboto, regular and bold Arial). The Arial FontFamily is instead created lazily, on the first
 * read of its property.
 */
using System.Windows.Media;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class FontProvider
    {
        private static System.Windows.Media.FontFamily _arial;

        static FontProvider()
        {
            _tahomaTypefaceBold = new Typeface(new FontFamily("Tahoma"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
            _roboto = new Typeface(new FontFamily("Roboto"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

            _arialTypeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            _arialTypefaceBold = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
        }   

        public static FontFamily Arial
        {
            get
            {
                // Created on first access and cached, so later reads return the same FontFamily
                // instance; it is separate from the family objects inside the Arial typefaces.
                if(_arial == null)
                    _arial = new FontFamily("Arial");

                return _arial;
            }
        }

        private static Typeface _arialTypeface;
        public static Typeface ArialTypeface
        {
            get { return _arialTypeface; }
        }

        private static Typeface _arialTypefaceBold;
        public static Typeface ArialTypefaceBold
        {
            get { return _arialTypefaceBold; }
        }

        private static Typeface _tahomaTypefaceBold;
        public static Typeface TahomaTypefaceBold
        {
            get { return _tahomaTypefaceBold; }
        }

        public static Typeface _roboto;
        public static Typeface Roboto
        {
            get { return _roboto; }
        }
    }
}
