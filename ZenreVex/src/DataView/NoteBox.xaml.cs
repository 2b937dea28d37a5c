/*
 * Provides a rich text note editor in which Hand objects can be dropped or inserted as embedded
 * HandView controls, and a converter that stores such a note and restores it. The editor tracks
 * whether its document is empty through the IsEmpty dependency property, which raises
 * IsEmptyChanged when it flips, and keeps MinWidth wide enough for the embedded views.
 * Convert(FlowDocument) records each view's hand-history text with its symbol offset from the
 * document start, removes those containers from the document it is given, and saves the rest as
 * XAML. Convert(NoteBoxData) parses that XAML and reinserts views at the stored offsets in list
 * order. Each offset was measured while earlier hands were still present, so restoring in that
 * order lets earlier insertions line the later offsets back up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class NoteBox : RichTextBox
    {
        // Using a DependencyProperty as the backing store for IsEmpty.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsEmptyProperty =
            DependencyProperty.Register( "IsEmpty", typeof( bool ), typeof( NoteBox ), new PropertyMetadata(true, OnIsEmptyPropertyChanged) );

        // Using a DependencyProperty as the backing store for Heroname. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeronameProperty =
            DependencyProperty.Register( "Heroname", typeof( string ), typeof( NoteBox ), new PropertyMetadata( null ) );

        public bool IsEmpty
        {
            get { return (bool)GetValue( IsEmptyProperty ); }
            set { SetValue( IsEmptyProperty, value ); }
        }
        public string Heroname
        {
            get { return (string) GetValue(HeronameProperty); }
            set { SetValue(HeronameProperty, value); }
        }

        /// <summary>
        /// Set to true by key presses, hand drops and any mouse press; nothing in this class ever
        /// clears it.
        /// </summary>
        public bool IsDirty;

        public NoteBox()
        {
            AllowDrop = true;
            PreviewKeyDown += NoteBox_OnPreviewKeyDown;
            KeyDown += NoteBox_OnKeyDown;
            PreviewDrop += NoteBox_OnDrop;
            PreviewDragEnter += DropHand_DragEnter;
            PreviewMouseDown += OnMouseButtonDown;
        }

        public event Action<NoteBox> IsEmptyChanged;

        /// <summary>
        /// Returns the first Paragraph among the blocks, which need not be the first block, and
        /// appends a new one if there is none, so callers never get null.
        /// </summary>
        public Paragraph RootPar
        {
            get
            {
                Paragraph par = this.Document.Blocks.OfType<Paragraph>().FirstOrDefault();
                if (par == null)
                {
                    par = new Paragraph();
                    Document.Blocks.Add( par );
                }
                return par;
            }
        }

        private void NoteBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void NoteBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Every key press that reaches KeyDown re-derives IsEmpty from the document, which
            // fires IsEmptyChanged when the value flips.
            IsEmpty = Document.IsEmpty();
            IsDirty = true;
        }

        private void NoteBox_OnDrop( object sender, DragEventArgs e )
        {
            Hand hand = e.GetDragData<Hand>();
            if (hand != null)
            {
                // Snaps the drop point to the nearest text position, then steps one insertion
                // position forward; at the document end this yields null, and InsertHand then
                // appends to the root paragraph.
                TextPointer pointer = this.GetPositionFromPoint(e.GetPosition(this), true).GetNextInsertionPosition(LogicalDirection.Forward);
                InsertHand(hand, pointer);
                IsDirty = true;
            }
        }

        private void DropHand_DragEnter( object sender, DragEventArgs e )
        {
            // Marking the preview event handled keeps the RichTextBox's own text drag handling
            // from rejecting a Hand payload.
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        /// <summary>
        /// Has three placement cases: inside an inline, the view goes right after it with the caret
        /// left alone. With no position, it appends an empty Run, a LineBreak and the view to the
        /// root paragraph, then puts the caret in that Run so typing lands above the hand.
        /// Otherwise the same three are appended to the pointer's paragraph.
        /// </summary>
        public void InsertHand(Hand hand, TextPointer pointer)
        {
            HandView handView = new HandView(hand, Heroname, null, null, true, true);
            Run run = new Run();

            if (pointer != null && pointer.Paragraph != null && pointer.Parent is Inline) //в текущем параграфе
            {
                pointer.Paragraph.Inlines.InsertAfter(pointer.Parent as Inline, new InlineUIContainer(handView));
            }
            else if (pointer == null || pointer.Paragraph == null) // в самый конец
            {
                RootPar.Inlines.Add(run);
                RootPar.Inlines.Add( new LineBreak() );
                RootPar.Inlines.Add( new InlineUIContainer(handView) );
                this.Focus();
                this.CaretPosition = run.ContentStart;
            }
            else
            {
                pointer.Paragraph.Inlines.Add(run);
                pointer.Paragraph.Inlines.Add(new LineBreak());
                pointer.Paragraph.Inlines.Add(handView);
                this.Focus();
                this.CaretPosition = run.ContentStart;
            }

            // Width can only be measured reliably once the view is loaded; the handler
            // unsubscribes itself, so it runs once per view.
            handView.Loaded += HandViewOnLoaded;
            handView.MouseEnter += OnHandViewMouseEnter;
            IsEmpty = false;
        }

        private void OnHandViewMouseEnter( object sender, MouseEventArgs e )
        {
        }

        private void HandViewOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            ((HandView)sender).Loaded -= HandViewOnLoaded;
            AdjustMinWidthToHandViews();
        }

        public void SetCaretAfterFirstBlock()
        {
            DispatcherHelper.Invoke(() => this.Focus(), System.Windows.Threading.DispatcherPriority.Input);
            // Assumes the first block is a Paragraph with at least one inline, and puts the caret
            // at the end of that inline.
            CaretPosition = Document.Blocks.FirstBlock.Cast<Paragraph>().Inlines.FirstInline.ContentEnd;
        }

        public void SetCaretBeforeFirstBlock()
        {
            DispatcherHelper.Invoke(() => this.Focus(), System.Windows.Threading.DispatcherPriority.Input);
            // If the first block is not a Paragraph, focus is still requested but the caret stays
            // where it was.
            Paragraph par = Document.Blocks.FirstBlock as Paragraph;
            if( par == null )
                return;
            if( par.Inlines.FirstInline != null )
                CaretPosition = par.Inlines.FirstInline.ElementStart;
            else
                CaretPosition = par.ContentStart;
        }

        private void OnMouseButtonDown( object sender, MouseButtonEventArgs e )
        {
            IsDirty = true;
        }

        /// <summary>
        /// Only views in the root paragraph are measured, at unbounded size, to get their natural
        /// width. MinWidth grows and never shrinks; for example, views 300 and 420 wide with
        /// MinWidth 0 give 435. An automatic (NaN) PageWidth is set to that value, a fixed one is
        /// raised to it if smaller, and MaxPageWidth is raised to at least MinPageWidth.
        /// </summary>
        public void AdjustMinWidthToHandViews()
        {
            foreach( InlineUIContainer icontainer in RootPar.Inlines.OfType<InlineUIContainer>().Where(x => x.Child is HandView) )
            {
                HandView view = icontainer.Child.Cast<HandView>();
                view.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

                this.MinWidth = Math.Max( this.MinWidth, view.DesiredSize.Width + 15 );
            }
            Document.MinPageWidth = this.MinWidth;

            if (Double.IsNaN(Document.PageWidth))
                Document.PageWidth = this.MinWidth;
            else
                Document.PageWidth = Math.Max(this.MinWidth, Document.PageWidth);

            Document.MaxPageWidth = Math.Max(Document.MaxPageWidth, Document.MinPageWidth);
        }

        public void RaiseIsEmptyChanged()
        {
            if( IsEmptyChanged != null )
                IsEmptyChanged(this);
        }

        private static void OnIsEmptyPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            if( e.NewValue != e.OldValue )
                (d as NoteBox).RaiseIsEmptyChanged();
        }

        /// <summary>
        /// Reads the document directly and does not update the IsEmpty property or raise the event.
        /// </summary>
        public bool GetIsEmpty()
        {
            return Document.IsEmpty();
        }

        /// <summary>
        /// Function to replace built in Document property. Handles update of IsEmpty property.
        /// </summary>
        public FlowDocument SetDocument(FlowDocument doc)
        {
            Document = doc;
            IsEmpty = doc.IsEmpty();
            return doc;
        }
    }

    /// <summary>
    /// The hero name given to the constructor is passed to every HandView it rebuilds.
    /// </summary>
    public class NoteDocumentConverter : IConverter<NoteBoxData, FlowDocument>, IConverter<FlowDocument, NoteBoxData>
    {
        readonly string heroname;

        public NoteDocumentConverter(string heroname)
        {
            this.heroname = heroname;
        }

        public FlowDocument Convert( NoteBoxData data )
        {
            FlowDocument doc;
            // A null record yields an empty document with no hands.
            if( data == null )
                return new FlowDocument();
            else
                doc = (FlowDocument) System.Windows.Markup.XamlReader.Parse( data.DocumentsXaml ); ;

            foreach( NotedHand nHand in data.NotedHands )
            {
                // Hand histories that fail to parse give null and are skipped instead of throwing.
                Hand hand = Hand.FromHandHistory(new System.Text.StringBuilder(nHand.Hh), throwParsingError:false);
                if( hand == null )
                    continue;
                AddHand(doc, nHand.OffsetIndex, hand);
            }

            return doc;
        }

        /// <summary>
        /// The document passed in loses its HandView containers, so it no longer shows its hands
        /// afterwards.
        /// </summary>
        public NoteBoxData Convert( FlowDocument doc )
        {
            List<Tuple<Paragraph, Inline>> handPars = new List<Tuple<Paragraph, Inline>>();
            NoteBoxData data = new NoteBoxData();
            foreach( Paragraph block in doc.Blocks.OfType<Paragraph>() )
            {
                foreach( InlineUIContainer inline in block.Inlines.OfType<InlineUIContainer>() )
                {
                    if (!(inline.Child is HandView))
                        continue;

                    data.NotedHands.Add( new NotedHand()
                    {
                        Hh = (inline.Child as HandView).Hand.HH.ToString(),
                        OffsetIndex = doc.ContentStart.GetOffsetToPosition(inline.ContentStart)
                    } );

                    handPars.Add(new Tuple<Paragraph, Inline>(block, inline));
                }
            }

            // Removal waits until enumeration ends so the inline collections are not changed while
            // they are being iterated.
            foreach (Tuple<Paragraph, Inline> info in handPars)
            {
                info.Item1.Inlines.Remove(info.Item2);
            }


            data.DocumentsXaml = System.Windows.Markup.XamlWriter.Save( doc );
            return data;
        }
        
        void AddHand(FlowDocument doc, int index, Hand hand)
        {
            // Returns null when the saved offset lies past the end of the parsed document, and the
            // view then goes to the end of the root paragraph.
            TextPointer ptr = doc.ContentStart.GetPositionAtOffset(index);

            if( ptr != null && ptr.Paragraph != null && ptr.Parent is Inline)
            {
                // When the offset falls inside an inline, the view is placed after that inline, as
                // in NoteBox.InsertHand but with no extra Run, LineBreak or caret move.
                ptr.Paragraph.Inlines.InsertAfter(ptr.Parent as Inline, new InlineUIContainer(new HandView(hand, heroname, null, null, true, true)));
            }
            else
            {
                if (ptr == null || ptr.Paragraph == null)
                {
                    InlineUIContainer inline = new InlineUIContainer(new HandView(hand, heroname, null, null, true, true));
                    GetRootPar(doc).Inlines.Add(inline);
                }
                else
                {
                    if (ptr.Parent is Inline)
                        return;
                    else
                    {
                        ptr.Paragraph.Inlines.Add(new HandView(hand, heroname, null, null, true, true));
                    }
                }
            }
        }

        /// <summary>
        /// Works like NoteBox.RootPar, but for a document that is not yet attached to an editor.
        /// </summary>
        private Paragraph GetRootPar(FlowDocument doc)
        {
            Paragraph par = doc.Blocks.OfType<Paragraph>().FirstOrDefault();
            if (par == null)
            {
                par = new Paragraph();
                doc.Blocks.Add(par);
            }
            return par;
        }
    }
}
