/*
 * Builds one row of a hand list as a WPF grid: the hero's hole cards, each street's board cards
 * with its starting pot and actions, and a bottom strip with blinds, date and a mark label. The
 * constructor stores the hand, player name and group abbreviation, adds three auto-height rows
 * and, for interactive rows, reads the mark state, builds the context menu and hooks drag start
 * before calling UpdateView once. UpdateView fills row 1 with the street content and row 2 with
 * the bottom grid. Every layout choice comes from Config. Marking or unmarking from the menu
 * updates the provider first, then calls OnIsMarkedChanged to add or remove the label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView.Controls;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Orientation = System.Windows.Controls.Orientation;

namespace ZenreVex.DataView
{
	public class HandView : Grid
	{
		/// <summary>
		/// Shared by every HandView and passed to WithFontOptions when action text is styled.
		/// </summary>
		public static BrushCache PositionsBrushCache = new BrushCache();
		public static Brush SeparatorBrush = "#26ffffff".ToBrush();
		private Hand _hand;
		private string _playerName;
		private string _filterGroupAbbr;
		
		private readonly ConfigHandView _config;
		/// <summary>
		/// Starts from the global hand-history setting. The constructor then also requires
		/// displayDatePlayed, so the date is shown only when both are true.
		/// </summary>
		private readonly bool _showHandDate = global::ZenreVex.Config.ConfigHandHistory.I.ShowHandDate;
		/// <summary>
		/// Mirrors the provider's mark state for this hand. It is read only for interactive rows
		/// and is kept in step by OnIsMarkedChanged, whose early return depends on it.
		/// </summary>
		private bool _isMarked;
		/// <summary>
		/// Resolved once, when the type is first used, and shared by all rows.
		/// </summary>
		private static readonly IMarkedHandsProvider MarkedHandsProvider = Workflow.Get<IMarkedHandsProvider>();
		
		/// <summary>
		/// Goes into column 0 of the bottom grid; nothing in this class adds children to it.
		/// </summary>
		private readonly StackPanel _bottomPanel = new StackPanel { Orientation = Orientation.Horizontal };
		/// <summary>
		/// Created collapsed in UpdateView, so ShowQuickNoteMenu only works after UpdateView has
		/// run.
		/// </summary>
		private ContentControl _quickNoteMenuHost;
		public FrameworkElement _markedHandLabel;
		private Grid _bottomGrid;
		
		
		/// <param name="isInteractive">Gives the row its context menu (replay, mark, copy HH), drag of the hand and the mark label.</param>
		public HandView(Hand hand, string playerName, FilterGroup filterGroup = null, ConfigHandView config = null, bool isInteractive = true, bool displayDatePlayed = true)
		{
			Hand = hand;
			PlayerName = playerName;
			FilterGroupAbbr = filterGroup?.Abbreviation;
			_config = config;
			_showHandDate = _showHandDate && displayDatePlayed;
			// Row 0 is left for the separator, row 1 takes the street content and row 2 the bottom
			// grid.
			for (int i = 0; i < 3; i++)
				RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			if (isInteractive)
			{
				// Must be set before UpdateView runs so that a marked hand gets its label on the
				// first build.
				_isMarked = MarkedHandsProvider.IsHandMarked(hand);
				BuildMenu(hand);
				StartDragEvent.SetEnabled(this, true);
				StartDragEvent.AddPreviewDragInitiatedHandler(this, OnPreviewDragInitiated);
			}

			UpdateView();
		}

		public Hand Hand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _hand;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _hand = value;
		}

		public string PlayerName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _playerName;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _playerName = value;
		}

		public string FilterGroupAbbr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _filterGroupAbbr;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _filterGroupAbbr = value;
		}

		/// <summary>
		/// A per-view config wins. When the constructor got null, the shared ConfigHandView.I is
		/// read anew on each access.
		/// </summary>
		private ConfigHandView Config => _config ?? ConfigHandView.I;

		/// <summary>
		/// Created lazily on first access and then reused, so unmarking and re-marking shows the
		/// same element.
		/// </summary>
		public FrameworkElement MarkedHandLabel => _markedHandLabel ?? (_markedHandLabel = new MarkedHandLabelView());

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPreviewDragInitiated(object sender, RoutedEventArgs e)
		{
			try
			{
				// The drag carries the Hand. Setting Handled stops later handlers of the routed
				// event from acting on this drag.
				DragDrop.DoDragDrop(this, new DragInfo().AddData(Hand), DragDropEffects.All);
				e.Handled = true;
			}
			catch (Exception ex)
			{
				// Errors during the drag are logged instead of thrown, so a failed drag leaves the
				// row working.
				LogSessions.Main.LogExceptionUnique("in HandView.OnPreviewDragInitiated", ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateView()
		{
			Background = this.Config.BackgroundColor.ToBrush();

			// Null when no player name was given or that player is not in the hand. In that case
			// no hole cards are drawn, and only the left-of-cards group label can appear.
			List<Card> heroCards = GetHeroCards();

			var contentPanel = this.AddChild(new StackPanel { Orientation = Orientation.Horizontal }, 1)
					.WithMargin(0, 8, 8, 8);

			_quickNoteMenuHost = contentPanel.AddChild(new ContentControl { Visibility = Visibility.Collapsed }.WithMargin(4, 0, 0, 0));

			// The wrapping variant breaks the abbreviation into one word per line so it fits the
			// narrow slot left of the cards.
			if (this.Config.IsGroupToTheLeftOfCards && FilterGroupAbbr != null)
			{
				contentPanel.Children.Add(CreateGroupTextBlock(true).WithMargin(4, 0, 0, 0).AlignLeftCenter());
			}

			if (this.Config.ShowBlindsLevelBeforeCards)
			{
				contentPanel.Children.Add(CreateBlindsView().WithMargin(8, 0, 0, 0).AlignLeftCenter());
			}

			if (heroCards != null)
			{
				// Cards stand alone when there is no group or the group goes neither above nor
				// under them. Otherwise the group label and the cards are stacked in a vertical
				// panel.
				if (FilterGroupAbbr == null || !this.Config.IsGroupAboveBoardCards && !this.Config.IsGroupUnderBoardCards)
				{
					contentPanel.Children.Add(CreateCardsView(heroCards).WithMargin(8, 0, 0, 0));
				}
				else if (this.Config.IsGroupAboveBoardCards)
				{
					contentPanel.Children.Add(new StackPanel { Children = { CreateGroupTextBlock().AlignLeftCenter(), CreateCardsView(heroCards).WithMargin(0, 8, 0, 0) } }.AlignLeftCenter().WithMargin(8, 0, 0, 0));
				}
				else if (this.Config.IsGroupUnderBoardCards)
				{
					contentPanel.Children.Add(new StackPanel { Children = { CreateCardsView(heroCards).AlignToLeft(), CreateGroupTextBlock().AlignToLeft().WithMargin(0, 8, 0, 0) } }
							.AlignLeftCenter());
				}
			}

			// Preflop is always drawn. Later streets are added in order up to Hand.LastStreet,
			// which relies on the Streets values comparing as Flop < Turn < River.
			CreateActionsOnStreet(Streets.Preflop, contentPanel);

			if (Hand.LastStreet >= Streets.Flop)
			{
				CreateStreet(Streets.Flop, contentPanel);
			}

			if (Hand.LastStreet >= Streets.Turn)
			{
				CreateStreet(Streets.Turn, contentPanel);
			}

			if (Hand.LastStreet >= Streets.River)
			{
				CreateStreet(Streets.River, contentPanel);
			}

			// Two auto-width columns: column 0 holds the bottom panel, column 1 the blinds and
			// date.
			_bottomGrid = this.AddChild(new Grid().AddColumns(2, GridLength.Auto), 2).WithMargin(2, 0, 8, 0);
			_bottomGrid.Children.Add(_bottomPanel.WithMargin(0, 0, 0, 0));

			// When the blinds already sit before the cards, only the date goes here, and it is
			// added without the _showHandDate check used in the other branch.
			if (this.Config.ShowBlindsLevelBeforeCards)
			{
				_bottomGrid.AddChild(CreateDateTextBlock().AlignRightCenter(), 1);
			}
			else
			{
				_bottomGrid.AddChild(new StackPanel().AlignRightCenter()
						.WithChildren(
								CreateBlindsView().AlignLeftTop(),
								_showHandDate ? CreateDateTextBlock().AlignLeftBottom() : null)
						, 1);
			}

			// Added after the rest of the bottom grid so it lies over the blinds and date.
			if (_isMarked)
			{
				AddMarkedHandLabelToView();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CreateStreet(Streets street, StackPanel rootPanel)
		{
			// Three layouts: pot above the cards, pot under the cards, or pot text after the cards
			// in the same row. Each then appends the street's actions to the same root panel.
			if (this.Config.IsPotAboveBoardCards)
			{
				rootPanel.Children.Add(new StackPanel().WithChildren(
								CreatePotTextBlock(street).AlignToCenter(),
								CreateCardsView(Hand.GetCardsOnStreet(street)).WithMargin(15, 0, 0, 0).AlignLeftCenter())
						);
			}
			else if (this.Config.IsPotUnderBoardCards)
			{
				rootPanel.Children.Add(new StackPanel()
						.WithChildren(
								CreateCardsView(Hand.GetCardsOnStreet(street)),
								CreatePotTextBlock(street).AlignToCenter())
						.WithMargin(15, 0, 0, 0)
						.AlignLeftCenter());
			}
			else
			{
				rootPanel.Children.Add(CreateCardsView(Hand.GetCardsOnStreet(street)).WithMargin(15, 0, 0, 0).AlignLeftCenter());
				rootPanel.Children.Add(CreatePotTextBlock(street).WithMargin(4, 0, 0, 0).AlignLeftCenter());
			}

			CreateActionsOnStreet(street, rootPanel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Card> GetHeroCards()
		{
			if (PlayerName != null)
			{
				PlayerInHand heroPlayer = Hand.GetPlayer(PlayerName);

				if (heroPlayer != null)
				{
					return heroPlayer.ListCards;
				}
			}

			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextBlock CreateActionTextBlock(ActionInHand action)
		{
			// Text is the action's short abbreviation followed directly by the amount. The amount
			// is left out when ToNotShowAmount is set or AmountEff is zero or less. The hero's
			// actions get their own font size, are underlined, and are bold if IsHerosActionBold.
			return new TextBlock
			{
					Text = action.Type.ToShortAbr() + (!this.Config.ToNotShowAmount && action.AmountEff > 0 ? GetActionAmount(action).ToString(CultureInfo.InvariantCulture) : null),
					ToolTip = action.Nickname
			}.WithFontOptions(new FontOptions
			{
					FontSize = action.Nickname == PlayerName ? this.Config.HerosActionFontSize : this.Config.ActionFontSize,
					Foreground = GetActionForeground(action),
					IsBold = this.Config.IsHerosActionBold && action.Nickname == PlayerName,
					IsUnderlined = action.Nickname == PlayerName
			}, PositionsBrushCache);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnIsMarkedChanged(bool isMarked)
		{
			// Returns early when the state is unchanged, so the label is never added twice.
			if (isMarked == _isMarked)
			{
				return;
			}

			_isMarked = isMarked;

			if (isMarked)
			{
				AddMarkedHandLabelToView();
			}
			else if (_markedHandLabel != null)
			{
				// The label is only removed from the grid and stays cached in _markedHandLabel for
				// a later re-mark.
				_bottomGrid.Children.Remove(_markedHandLabel);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddMarkedHandLabelToView()
		{
			_bottomGrid
					.AddChild(MarkedHandLabel.AlignRightTop(),
							0, 0, 2, 2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetActionAmount(ActionInHand action)
		{
			// Amounts under 5 keep two decimals and larger ones round to a whole number: 2.456
			// gives 2.46 and 12.6 gives 13. Math.Round rounds halves to even, so 12.5 gives 12.
			if (this.Config.AmountInBB)
			{
				if (action.AmountEffInBB < 5)
				{
					return Math.Round(action.AmountEffInBB, 2);
				}

				return Math.Round(action.AmountEffInBB);
			}

			if (action.AmountEff < 5)
			{
				return Math.Round(action.AmountEff, 2);
			}

			return Math.Round(action.AmountEff);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetActionForeground(ActionInHand action)
		{
			// The colour follows the position of the player who made the action.
			return this.Config.GetActionForeground(Hand.GetPlayer(action.Nickname).Position);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FrameworkElement CreateCardsView(List<Card> cards) => new StackPanel
		{
				Orientation = Orientation.Horizontal
		}.WithChildren(cards.Select(card => new CardView(card).WithMargin(this.Config.CardLeftMargin, 0, 0, 0)).ToArray());

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextBlock CreatePotTextBlock(Streets street)
		{
			// Uses the street's starting pot, rounded to a whole number in big blinds or money. A
			// near-zero pot gets null text and shows nothing; 7.5 becomes 8, shown as "(8)" when
			// IsPotInScopes is set.
			var pot = this.Config.AmountInBB ? Math.Round(Hand.GetStreetData(street).InitialPotInBB) : Math.Round(Hand.GetStreetData(street).InitialPot);

			return new TextBlock
			{
					Text = pot.IsAlmostZero()
							? null
							: this.Config.IsPotInScopes ? "(" + pot + ")" : pot.ToString(CultureInfo.InvariantCulture)
			}.WithFontOptions(new FontOptions { FontSize = this.Config.PotFontSize, Foreground = this.Config.PotColor });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextBlock CreateGroupTextBlock(bool isWrapping = false)
		{
			var text = new TextBlock
			{
					Text = isWrapping ? FilterGroupAbbr.Split(' ').AggregateToStr("\n") : FilterGroupAbbr,
					TextWrapping = isWrapping ? TextWrapping.Wrap : TextWrapping.NoWrap
			};

			return text.WithFontOptions(new FontOptions { FontSize = this.Config.GroupFontSize, Foreground = this.Config.GroupColor });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FrameworkElement CreateActionsOnStreet(Streets street, StackPanel parentPanel)
		{
			StreetData streetData = Hand.GetStreetData(street);

			List<ActionInHand> actions;
			// On the street whose value is the enum default, actions with the default ActionTypes
			// value are left out; other streets show every action.
			if (street == default(Streets))
			{
				actions = streetData.Actions.Where(x => x.Type != default(ActionTypes)).ToList();
			}
			else
			{
				actions = streetData.Actions;
			}

			// One row puts all actions side by side, indenting the first by 15 and the rest by 4.
			// Every-action mode stacks one action per line.
			if (this.Config.IsAllActionInOneRow)
			{
				var actionsStackPanel = new StackPanel { Orientation = Orientation.Horizontal }.AlignLeftCenter();
				parentPanel.Children.Add(actionsStackPanel);

				for (int i = 0; i < actions.Count; i++)
				{
					actionsStackPanel.Children.Add(CreateActionTextBlock(actions[i]).WithMargin(i == 0 ? 15 : 4, 0, 0, 0));
				}

				return actionsStackPanel;
			}

			if (this.Config.IsEveryActionInOneRow)
			{
				var rowsPanel = new StackPanel().AlignLeftCenter().WithMargin(15, 0, 0, 0);

				parentPanel.Children.Add(rowsPanel);

				for (int i = 0; i < actions.Count; i++)
				{
					rowsPanel.Children.Add(CreateActionTextBlock(actions[i]));
				}

				return rowsPanel;
			}

			// The default layout starts a new row as soon as a nickname repeats within the current
			// row. For example, A bets, B raises, A calls gives "A bet, B raise" on one row and "A
			// call" on the next, and the name list is cleared at each break.
			List<string> nickNames = new List<string>();
			
			var groupActionsPanel = new StackPanel().AlignLeftCenter().WithMargin(15, 0, 0, 0);
			parentPanel.Children.Add(groupActionsPanel);

			StackPanel actionsPanel = new StackPanel { Orientation = Orientation.Horizontal };
			groupActionsPanel.Children.Add(actionsPanel);

			foreach (var action in actions)
			{
				if (nickNames.Contains(action.Nickname))
				{
					nickNames.Clear();
					actionsPanel = new StackPanel { Orientation = Orientation.Horizontal };
					groupActionsPanel.Children.Add(actionsPanel);
				}

				nickNames.Add(action.Nickname);

				actionsPanel.Children.Add(CreateActionTextBlock(action).WithMargin(actionsPanel.Children.Count == 0 ? 0 : 4, 0, 0, 0).AlignLeftCenter());
			}

			return groupActionsPanel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextBlock CreateDateTextBlock()
		{
			return new TextBlock { Text = Hand.DatePlayed.GetDaysString() }
					.WithFontOptions(new FontOptions { FontSize = this.Config.InfoFontSize, Foreground = this.Config.InfoColor });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FrameworkElement CreateBlindsView()
		{
			string blindsViewText = null;

			// Tournaments show the big blind, passed through BigNumberHelper when above 1 and
			// written plainly otherwise. An optional ante follows after a space, with two decimals
			// under 10 and as a whole number above.
			if (Hand.IsTourney)
			{
				blindsViewText =
						(Hand.BBAmount > 1
								? BigNumberHelper.GetFormatted((int)Hand.BBAmount)
								: Hand.BBAmount.ToString(CultureInfo.InvariantCulture))
						+ (this.Config.ShowAnte && Hand.Ante > 0 ? " " + (Hand.Ante < 10 ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante)) : null);
			}
			else
			{
				// Cash games take the prefix from the first true flag among limit, Omaha and pot
				// limit, else "nl". It is followed by the big blind times 100, truncated to int: a
				// 0.25 blind passes 25 to GetFormatted.
				blindsViewText = (Hand.IsLimit
						? "lim"
						: Hand.IsOmaha
								? "om"
								: Hand.IsPotLimit
										? "pl"
										: "nl")
						+ BigNumberHelper.GetFormatted((int)(Hand.BBAmount * 100));

				if (Hand.IsCap)
				{
					blindsViewText += "C";
				}

				if (this.Config.ShowAnte && Hand.Ante > 0)
				{
					blindsViewText += " " + (Hand.Ante < 10 ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante));
				}
			}

			return new TextBlock
			{
					Text = blindsViewText,
					TextWrapping = TextWrapping.Wrap
			}.WithFontOptions(new FontOptions { FontSize = this.Config.InfoFontSize, Foreground = this.Config.InfoColor });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowSeparator() => this.AddChild(new Separator
		{
				Background = SeparatorBrush,
				VerticalAlignment = VerticalAlignment.Top,
				Height = 1,
		}, 0, 0, 0, 20, 20);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowQuickNoteMenu(IEnumerable<NoteGroup> noteGroups, NicknameRoom player)
		{
			// Null or empty note groups leave the host collapsed.
			if (noteGroups == null || !noteGroups.Any())
			{
				return;
			}

			var quickNoteMenu = new QuickNoteMenu(noteGroups, player, Hand)
			{
					RootHeader = new TextBlock
					{
							FontSize = 12,
							Foreground = Brushes.White,
							Text = "N"
					},
					Style = (Style)Application.Current.FindResource("QuickNoteMenuStyle")
			}.AlignToCenter();

			_quickNoteMenuHost.Content = quickNoteMenu;
			_quickNoteMenuHost.Visibility = Visibility.Visible;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildMenu(Hand hand)
		{
			// Mark and Unmark are each enabled only in the opposite provider state, and
			// CollapseOnDisabled hides the disabled one, so only one of them shows at a time.
			ContextMenu = new ContextMenu();

			var copyHh = new MenuItem
			{
					Header = Properties.MainWindow.CopyHandHistory,
					Command = new RelayCommand(() =>
					{
						// Nothing is copied when hand.HH is null. Clipboard failures, such as
						// another process holding the clipboard, are logged.
						if (hand.HH != null)
						{
							try
							{
								Clipboard.SetText(hand.HHString);
							}
							catch (Exception ex)
							{
								LogSessions.Main.LogExceptionUnique("in BuildMenu.CopyHh", ex);
							}
						}
					})
			};

			var addToMarkedHandsItem = new MenuItem
			{
					Header = Properties.MainWindow.MarkHand,
					Command = new RelayCommand(() =>
					{
						MarkedHandsProvider.Mark(hand);
						OnIsMarkedChanged(true);
					}, () => !MarkedHandsProvider.IsHandMarked(hand))
			};
			CollapseOnDisabled.SetEnable(addToMarkedHandsItem, true);

			var removeFromHandsItem = new MenuItem
			{
					Header = Properties.MainWindow.UnmarkHand,
					Command = new RelayCommand(() =>
					{
						MarkedHandsProvider.Unmark(hand);
						OnIsMarkedChanged(false);
					}, () => MarkedHandsProvider.IsHandMarked(hand))
			};
			CollapseOnDisabled.SetEnable(removeFromHandsItem, true);

			var replayItem = new MenuItem
			{
					Header = Properties.MainWindow.Replay,
					Command = new RelayCommand(() => ReplayerService.ShowReplayer(hand, ConfigHandView.I.AutoReplay, PlayerName))
			};

			ContextMenu.Items.Add(replayItem);
			ContextMenu.Items.Add(addToMarkedHandsItem);
			ContextMenu.Items.Add(removeFromHandsItem);
			ContextMenu.Items.Add(copyHh);
		}
	}
}
