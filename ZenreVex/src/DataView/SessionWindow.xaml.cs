/*
 * Code-behind for the sessions window that lets the user drag the width of the left panel and
 * remembers it. The width is held in FirstColumn.MaxWidth. The constructor restores a saved value,
 * each drag delta adjusts the width, and a completed drag writes it to ConfigSessions and saves
 * it.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public partial class SessionWindow : MaterialWindow
    {
        public SessionWindow()
        {
            InitializeComponent();
            // A stored width of zero or less leaves the column width set in the markup.
            if ( ConfigSessions.I.LeftPanelWidth > 0 )
                FirstColumn.MaxWidth = ConfigSessions.I.LeftPanelWidth;
        }

        /// <summary>
        /// This is the handler for the size grip drag delta event.
        /// </summary>
        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        private void OnDesignPreviewSizeDragDelta( object sender, DragDeltaEventArgs e )
        {
            // The width never drops below MinWidth: with MaxWidth 300 and MinWidth 200, a drag of
            // -150 gives 200.
            FirstColumn.MaxWidth = System.Math.Max( FirstColumn.MinWidth, FirstColumn.MaxWidth + e.HorizontalChange );
        }

        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        private void OnDesignPreview_DragCompleted( object sender, DragCompletedEventArgs e )
        {
            ConfigSessions.I.LeftPanelWidth = FirstColumn.MaxWidth;
            ConfigSessions.I.Save();
        }
    }
}
