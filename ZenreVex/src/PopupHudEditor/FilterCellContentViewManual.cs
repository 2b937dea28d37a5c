/*
 * A TextBlock that, when initialized, centers itself, shows the placeholder text "99" and binds
 * its font options and both alignments one way to same-named properties of its DataContext. The
 * bindings take the DataContext present at initialization as an explicit Source, so they do not
 * follow a DataContext that is set or replaced later.
 */
using System;
using System.Windows.Controls;

using Common;

using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class FilterCellContentViewManual : TextBlock
    {
        private StatCellContentViewModel<Filter> m_frameViewModel;
        /// <summary>
        /// Casts DataContext lazily and caches the first non-null result; while the cast gives
        /// null, each read retries it.
        /// </summary>
        private StatCellContentViewModel<Filter> FrameViewModel
        {
            get
            {
                if( m_frameViewModel == null )
                    m_frameViewModel = DataContext as StatCellContentViewModel<Filter>;

                return m_frameViewModel;
            }
        }

        protected override void OnInitialized( EventArgs e )
        {
            base.OnInitialized( e );

            this.AlignToCenter();
            this.Text = "99";
            this.SetBinding( FontOptions.ValueProperty, new System.Windows.Data.Binding( "FontOptions.Value" ) { Mode = System.Windows.Data.BindingMode.OneWay, Source = this.DataContext } );
            this.SetBinding( HorizontalAlignmentProperty, new System.Windows.Data.Binding( "HorizontalAlignment" ) { Mode = System.Windows.Data.BindingMode.OneWay, Source = this.DataContext } );
            this.SetBinding( VerticalAlignmentProperty, new System.Windows.Data.Binding( "VerticalAlignment" ) { Mode = System.Windows.Data.BindingMode.OneWay, Source = this.DataContext } );
        }
    }
}
