/*
 * Backs a toolbar button control and the view models that supply what is dragged from such buttons
 * into the popup HUD editor. The control exposes an icon path, title and command as dependency
 * properties for XAML binding. Each button view model implements IDragSource, and every call to
 * GetDragData builds a fresh item with its own bounds and content. That item is wired to the
 * undo/redo manager the stored delegate returns at that moment. The postflop button instead
 * returns what CloneByProto gives for the info stored in configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// Логика взаимодействия для AddItemButtonView.xaml
    /// </summary>
    public partial class AddItemButtonView
    {
        public AddItemButtonView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with a null default, so an unset icon path or title reads back as null.
        /// </summary>
        public static readonly DependencyProperty IconPathProperty =
            DependencyProperty.Register("IconPath", typeof(string), typeof(AddItemButtonView), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(AddItemButtonView), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(AddItemButtonView), new PropertyMetadata(default(ICommand)));
        
        public string IconPath
        {
            get { return (string) GetValue(IconPathProperty); }
            set { SetValue(IconPathProperty, value); }
        }

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }

    public abstract class AddItemButtonViewModel : ObservableObject, IDragSource
    {
        /// <summary>
        /// Kept as a delegate rather than a manager, so the property below asks for the manager on
        /// each read and picks up whichever one the delegate returns at drag time.
        /// </summary>
        private readonly Func<UndoRedoManager> getUndoRedoManager;
        
        public UndoRedoManager UndoRedoManager => getUndoRedoManager();

        public AddItemButtonViewModel(Func<UndoRedoManager> getUndoRedoManager)
        {
            this.getUndoRedoManager = getUndoRedoManager;
        }
        
        public abstract object GetDragData();
    }

    public class AddTabsButtonViewModel : AddItemButtonViewModel
    {
        public override object GetDragData()
        {
            // The dragged popup starts with one page named "new tab". It is wrapped in an 800 by
            // 600 item whose popup view model shares the same undo/redo manager.
            var tabs = new List<StatPage>() { new StatPage { Name = "new tab" } };
            var popup = new Popup() { StatPages = tabs };

            var itemViewModel = new StatPageItemViewModel(
                new StatPageItem
                {
                    Bounds = new Rect(0, 0, 800, 600)
                }, new PopupViewModel(
                    popup, UndoRedoManager
                ), UndoRedoManager);

            return itemViewModel;
        }

        public AddTabsButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }
    }

    public class AddNotesContainerButtonViewModel : AddItemButtonViewModel
    {
        public override object GetDragData()
        {
            // The notes item is 400 by 300; its content view model gets no undo/redo manager, and
            // only the outer item does.
            var itemViewModel = new StatPageItemViewModel(
                new StatPageItem
                {
                    Bounds = new Rect(0, 0, 400, 300)
                }, new NotesContainerViewModel(new NotesContainer()), UndoRedoManager);

            return itemViewModel;
        }

        public AddNotesContainerButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }
    }

    public class AddStatsTableButtonViewModel : AddItemButtonViewModel
    {
        public override object GetDragData()
        {
            var lastAddedTableSizes = ConfigPopupHudEditor.I.LastAddedTableSizes;
            // Uses the first remembered table size, or a TableSize(16, 12) when the list is empty.
            // The table starts with no cells, and the item keeps StatPageItem's default bounds.
            TableSize lastAddedTableSize = lastAddedTableSizes.FirstOrDefault() ?? new TableSize(16, 12);

            var itemViewModel = new StatsTablePageItemViewModel(
                new StatPageItem(),
                new StatsTableViewModel(new StatsTable(lastAddedTableSize.Columns, lastAddedTableSize.Rows,
                    Array.Empty<StatsTableCell>()), UndoRedoManager), UndoRedoManager);

            return itemViewModel;
        }

        public AddStatsTableButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }
    }

    public class AddPreflopDiagramButtonViewModel : AddItemButtonViewModel
    {
        public override object GetDragData()
        {
            // Bounds fix only the origin and leave width and height as NaN, while the diagram's
            // size id is taken from the last one recorded in ConfigPreflopDiagram.
            var itemViewModel = new PreflopDiagramPageItemViewModel(
                new StatPageItem
                {
                    Bounds = new Rect(0, 0, double.NaN, double.NaN)
                }, new PreflopDiagramViewModel(
					new PreflopDiagramOptions
					{
						SizeId = ConfigPreflopDiagram.I.LastCreatedDiagramSizeId
					}, UndoRedoManager), UndoRedoManager);

            return itemViewModel;
        }

        public AddPreflopDiagramButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }
    }

    public class AddHandsContainerButtonViewModel : AddItemButtonViewModel
    {
        public override object GetDragData()
        {
            // The hands container item is 600 by 600, and its view model shares the undo/redo
            // manager.
            var itemViewModel = new StatPageItemViewModel(
                new StatPageItem
                {
                    Bounds = new Rect(0, 0, 600, 600)
                }, new HandsContainerViewModel(new HandsContainer(), UndoRedoManager), UndoRedoManager);

            return itemViewModel;
        }
        public AddHandsContainerButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }
    }

    public class AddPostflopDiagramButtonViewModel : AddItemButtonViewModel
    {
        public override object GetDragData()
        {
            // Unlike the other buttons, no item view model is built and UndoRedoManager is not
            // used; the drag data is whatever CloneByProto returns for the stored postflop diagram
            // info.
            var lastPostflopDiagramInfo = ConfigPopupHudEditor.I.LastPostflopDiagramInfo;
            return lastPostflopDiagramInfo.CloneByProto();
        }
        public AddPostflopDiagramButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }
    }
}
