/*
 * Converts popup and HUD profiles from the old format into the new model, saves them, and writes
 * background and border templates for the theme colors their cells refer to. ConvertPopups and
 * ConvertHudProfiles each load the old color themes once. They pass a per-profile delegate to
 * RefactoredObjectConverter.ConvertAll along with a loader built on the old protobuf model, then
 * delete the old profile folder. Inside the delegate, the profile is mapped down a chain of
 * Convert methods: popup, stat pages, stat page items, tables, cells and cell content, with
 * display options mapped for both items and cells. After each profile is saved,
 * CreateAndSaveTemplates matches the template ids left in its cells against the loaded themes.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

#endregion

namespace ConvertFrom2_0Lib{
	public class PopupConverter
	{
		public void ConvertPopups()
		{
			// ToList runs the deferred query in LoadColorTemplates once, so every .color file is
			// read a single time for the whole run instead of on every enumeration, and it yields
			// the List that CreateAndSaveTemplates requires.
			var colorTemplates = LoadColorTemplates().ToList();
			// The last argument loads the stored files with the old protobuf model, while saving
			// uses a SaveLoadObjectProto created without arguments; the two serializers must not
			// be swapped.
			RefactoredObjectConverter.ConvertAll(Environment.CurrentDirectory + "\\Config\\Profiles", ".profile", delegate(ConvertFrom2_0Lib.Old.PopupProfile oldProfile)
			{
				var newProfile = ConvertPopupProfile(oldProfile);
				// The target path is the directory PathsProvider gives for the new PopupProfile
				// type, joined with the file name the converted profile reports.
				new SaveLoadObjectProto().SaveObject(PathsProvider.GetAbsoluteDir<PopupProfile>() + "\\" +
				                                     newProfile.GetFileName(), newProfile);

				// Templates are produced from the converted popup, so they can only use the
				// template ids that ConvertStatsTableCell kept for themed cells.
				CreateAndSaveTemplates(newProfile.Popup, colorTemplates);
			}, false, new SaveLoadObjectProto(ConvertFrom2_0Lib.Old.ProtobufOldModel.Model));
			// This runs only after ConvertAll returns, so the old profile folder is still present
			// while its files are being read.
			DirectoryHelper.DeleteIfExists(Environment.CurrentDirectory + "\\Config\\Profiles");
		}


		public void ConvertHudProfiles()
		{
			var colorTemplates = LoadColorTemplates().ToList();
			// Mirrors ConvertPopups for HUD profiles: same steps, but the source is
			// Config\Hud\Profiles with the .hprofile extension and the output is typed as
			// HudProfile.
			RefactoredObjectConverter.ConvertAll(Environment.CurrentDirectory + "\\Config\\Hud\\Profiles", ".hprofile",delegate(ConvertFrom2_0Lib.Old.HudProfile oldProfile)
			{
				var newProfile = ConvertHudProfile(oldProfile);
				new SaveLoadObjectProto().SaveObject(PathsProvider.GetAbsoluteDir<HudProfile>() + "\\" +
				                                     newProfile.GetFileName(), newProfile);

				CreateAndSaveTemplates(newProfile.Popup, colorTemplates);
			}, false, new SaveLoadObjectProto(ConvertFrom2_0Lib.Old.ProtobufOldModel.Model));
			DirectoryHelper.DeleteIfExists(Environment.CurrentDirectory + "\\Config\\Hud\\Profiles");
		}

		public IEnumerable<ConvertFrom2_0Lib.Old.ThemeColor> LoadColorTemplates()
		{
			string dir = Environment.CurrentDirectory + "\\Config\\Colors";

			// With no Colors folder an empty list comes back, so CreateAndSaveTemplates finds no
			// theme for any id and saves no templates.
			if (!Directory.Exists(dir))
				return new List<ConvertFrom2_0Lib.Old.ThemeColor>();

			// Select is deferred, so the XML files are only read when the result is enumerated; a
			// file that fails to load fails at that point, not here.
			return Directory.GetFiles(dir, "*.color").Select(x => new SaveLoadObjectXML().LoadObject<ConvertFrom2_0Lib.Old.ThemeColor>(x));
		}

		public void CreateAndSaveTemplates(Popup popup, List<ConvertFrom2_0Lib.Old.ThemeColor> colorTemplates)
		{
			// Background template ids are taken once per distinct value and id 0 is skipped,
			// because 0 marks a cell whose background was copied inline rather than themed. An id
			// with no matching theme is passed over without saving anything.
			foreach (var backgroundTemplateId in popup.GetAllCells().Distinct(x => x.Background.TemplateId).NotEqual(0))
			{
				var theme = colorTemplates.FirstOrDefault(x => x.Id == backgroundTemplateId);
				if (theme != null)
				{
					var backgroundTemplate = new TemplatesConverter().ConvertColorThemeToBackground(theme);

					new SaveLoadObjectProto().SaveObject(PathsProvider.GetAbsoluteDir<Template<CellBackground>>() + "\\" + backgroundTemplate.GetFileName(), backgroundTemplate);
				}
			}

			// Borders get a separate pass over the same cells, so a theme used both as a
			// background and as a border yields one background template and one border template.
			foreach (var borderTemplateId in popup.GetAllCells().Distinct(x => x.Border.TemplateId).NotEqual(0))
			{
				var theme = colorTemplates.FirstOrDefault(x => x.Id == borderTemplateId);
				if (theme != null)
				{
					var borderTemplate = new TemplatesConverter().ConvertColorThemeToTemplatedBorder(theme);

					new SaveLoadObjectProto().SaveObject(PathsProvider.GetAbsoluteDir<Template<BorderOptions>>() + "\\" + borderTemplate.GetFileName(), borderTemplate);
				}
			}
		}

		public HudProfile ConvertHudProfile(ConvertFrom2_0Lib.Old.HudProfile oldProfile)
		{
			var newProfile = new HudProfile();
			newProfile.Id = oldProfile.Id;
			newProfile.Name = oldProfile.Name;
			newProfile.IsBase = oldProfile.IsBase;

			// The nested popup goes through the same ConvertPopup used for popups placed inside
			// stat pages, so HUD and popup profiles share the whole cell mapping.
			newProfile.Popup = ConvertPopup(oldProfile.Popup);

			return newProfile;
		}

		public PopupProfile ConvertPopupProfile(ConvertFrom2_0Lib.Old.PopupProfile oldProfile)
		{
			var newProfile = new PopupProfile();
			newProfile.Id = oldProfile.Id;
			newProfile.Name = oldProfile.Name;
			newProfile.IsBase = oldProfile.IsBase;
		
			newProfile.Popup = ConvertPopup(oldProfile.Popup);

			return newProfile;
		}

		public Popup ConvertPopup(ConvertFrom2_0Lib.Old.Popup oldPopup)
		{
			// IsVertical maps to RightVertical and otherwise to Top. The Guid is turned into an
			// int id through IdHelper. A popup flagged as default background takes the background
			// of a newly built Popup, ignoring any CustomBackground stored with it.
			return new Popup
			{
				StatPages = oldPopup.StatPages.Select(ConvertStatPage).ToList(),
				TabsPlacement = oldPopup.IsVertical ? PopupTabsPlacement.RightVertical : PopupTabsPlacement.Top,
				Id = IdHelper.ToInt(oldPopup.Guid),
				Background = oldPopup.IsBackgroundDefault ? new Popup().Background : oldPopup.CustomBackground,
				IsSmallerTabsSize = oldPopup.IsSmallerTabsSize
			};
		}

		public StatPage ConvertStatPage(ConvertFrom2_0Lib.Old.StatPage oldStatPage)
		{
			var newStatPage = new StatPage();

			newStatPage.Id = oldStatPage.Id;
			newStatPage.Name = oldStatPage.Name;
			newStatPage.IsBase = oldStatPage.IsBase;

			newStatPage.Title = oldStatPage.Title;
			// Items keep their order, and ConvertStatPageItem can call ConvertPopup again, so
			// nested popups are converted recursively.
			newStatPage.StatPageItems = oldStatPage.StatPageItems.Select(ConvertStatPageItem).ToList();

			return newStatPage;
		}

		public StatPageItem ConvertStatPageItem(ConvertFrom2_0Lib.Old.StatPageItem oldItem)
		{
			StatPageItem newItem = null;

			// The bare Popup check comes first, before the wrapped StatPageItemContainer types. If
			// an item matches none of these types, newItem stays null and the IdInPage assignment
			// below throws NullReferenceException.
			if (oldItem is ConvertFrom2_0Lib.Old.Popup)
				newItem = new StatPageItem(ConvertPopup(oldItem as ConvertFrom2_0Lib.Old.Popup));
			else if (oldItem is ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.Popup>)
				newItem = new StatPageItem(ConvertPopup((oldItem as ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.Popup>).Child));
			else if (oldItem is ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.Table>)
				newItem = new StatPageItem(ConvertStatsTable((oldItem as ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.Table>).Child));
			else if (oldItem is ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.PreflopDiagramOptions>)
				newItem = new StatPageItem(ConvertPreflopDiagram((oldItem as ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.PreflopDiagramOptions>).Child));
			else if (oldItem is ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.NotesContainer>)
				newItem = new StatPageItem(ConvertNotesContainer((oldItem as ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.NotesContainer>).Child));
			else if (oldItem is ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.HandListOptions>)
				newItem = new StatPageItem(ConvertHandsContainer((oldItem as ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.HandListOptions>).Child));

			newItem.IdInPage = oldItem.IdInPage;

			// Preflop diagrams keep only their position: an old item at (10, 20) that is 100 by 50
			// becomes Rect(10, 20, NaN, NaN), while any other item becomes Rect(10, 20, 100, 50).
			if (oldItem is ConvertFrom2_0Lib.Old.StatPageItemContainer<ConvertFrom2_0Lib.Old.PreflopDiagramOptions>)
				newItem.Bounds = new System.Windows.Rect(oldItem.StartPointXY.X, oldItem.StartPointXY.Y, double.NaN, double.NaN);
			else
				newItem.Bounds = new System.Windows.Rect(oldItem.StartPointXY.X, oldItem.StartPointXY.Y, oldItem.Width, oldItem.Height);

			// ConvertDisplayOptions returns null for options that match the defaults, so Bounds
			// and DisplayOptions can end up null together with nothing else missing.
			newItem.DisplayOptions = ConvertDisplayOptions(oldItem.DisplayOptions);

			return newItem;
		}

		public PreflopDiagramOptions ConvertPreflopDiagram(ConvertFrom2_0Lib.Old.PreflopDiagramOptions oldDiagram)
		{
			return new PreflopDiagramOptions()
			{
				FilterId = oldDiagram.FilterId,
				SizeId = oldDiagram.SizeId
			};
		}

		public NotesContainer ConvertNotesContainer(ConvertFrom2_0Lib.Old.NotesContainer oldNotesContainer)
		{
			return new NotesContainer()
			{
				Id = oldNotesContainer.Id,
				NoteGroupTitle = oldNotesContainer.NoteGroup
			};
		}

		public HandsContainer ConvertHandsContainer(ConvertFrom2_0Lib.Old.HandListOptions oldHands)
		{
			return new HandsContainer()
			{
				FilterId = oldHands.FilterId
			};
		}

		public StatsTable ConvertStatsTable(ConvertFrom2_0Lib.Old.Table oldTable)
		{
			return new StatsTable
			{
				RowCount = oldTable.RowCount,
				ColumnCount = oldTable.ColumnCount,
				DisplayAsTableInHud = oldTable.DisplayAsTableInHud,
				Cells = oldTable.Cells.Select(ConvertStatsTableCell).ToList()
			};
		}

		public StatsTableCell ConvertStatsTableCell(ConvertFrom2_0Lib.Old.TableCell oldCell)
		{
			StatsTableCell newCell;
			{
				newCell = new StatsTableCell
				{
					Row = oldCell.Row,
					Column = oldCell.Column,
					RowSpan = oldCell.RowSpan,
					ColumnSpan = oldCell.ColumnSpan,
					Background = oldCell.ThemeBackgroundId == 0 ? new Templatable<CellBackground>(new CellBackground() {Background = oldCell.Backrgound}) : new Templatable<CellBackground>() { TemplateId = oldCell.ThemeBackgroundId },
					Border = oldCell.ThemeBorderBrushId == 0 ? new Templatable<BorderOptions>(new BorderOptions() {Brush = oldCell.BorderBrush,EdgeValue = 1}) : new Templatable<BorderOptions>() { TemplateId = oldCell.ThemeBorderBrushId },
					BorderThickness = new SerializableThickness(oldCell.BorderThickness[0], oldCell.BorderThickness[1], oldCell.BorderThickness[2], oldCell.BorderThickness[3]),
					DisplayOptions =ConvertDisplayOptions(oldCell.DisplayOptions),
				};

				// Notes icons return early with their content set. Every other content type falls
				// through to the chain below, and content of an unlisted type leaves Content
				// unset.
				if (oldCell.Content is ConvertFrom2_0Lib.Old.NotesIcon)
				{
					newCell.Content = ConvertNotesIcon((oldCell.Content as ConvertFrom2_0Lib.Old.NotesIcon));
					return newCell;
				}
			} 

			if (oldCell.Content is ConvertFrom2_0Lib.Old.PostflopDiagramCell)
				newCell.Content = ConverPostflopDiagramCellContent(oldCell.Content as ConvertFrom2_0Lib.Old.PostflopDiagramCell, oldCell);
			else if (oldCell.Content is ConvertFrom2_0Lib.Old.FilterCell)
				newCell.Content = ConvertFilterCellContent(oldCell.Content as ConvertFrom2_0Lib.Old.FilterCell, oldCell);
			else if (oldCell.Content is ConvertFrom2_0Lib.Old.TextCellContent)
				newCell.Content = ConvertTextCellContent(oldCell.Content as ConvertFrom2_0Lib.Old.TextCellContent, oldCell);

			return newCell;
		}

		public StatCellContent ConvertFilterCellContent(ConvertFrom2_0Lib.Old.FilterCell oldFilterCell, ConvertFrom2_0Lib.Old.TableCell oldCell)
		{
			// ThemeFontId works the same way as the cell theme ids: 0 converts the cell's own font
			// options, and any other value becomes a template reference. An OnHoverContentId of 0
			// gives AssignedPopupId 0 and IsPopupAssigned false, while for example 7 gives 7 and
			// true.
			return new StatCellContent<Filter>()
			{
				EntityId = oldFilterCell.FilterId,
				ColorRanges = oldFilterCell.ColorRanges.Select(ConvertColorRange).ToList(),
				ColorRangesDependancyId = oldFilterCell.ColorRangesDependancyId,
				DoNotShowVsHeroStatInScopes = oldFilterCell.DoNotShowVsHeroStatInScopes,
				DoNotSubstituteByVsHeroStat = oldFilterCell.DoNotSubstituteByVsHeroStat,
				TemplatableFontOptions = oldCell.ThemeFontId == 0 ? new Templatable<FontOptions>(ConvertFontOptions(oldFilterCell.FontOptions)) : new Templatable<FontOptions>() { TemplateId = oldCell.ThemeFontId },
				AssignedPopupId = oldCell.OnHoverContentId,
				IsPopupAssigned = oldCell.OnHoverContentId != 0
			};
		}

		public TextCellContent ConvertTextCellContent(ConvertFrom2_0Lib.Old.TextCellContent oldTextCell, ConvertFrom2_0Lib.Old.TableCell oldCell)
		{
			return new TextCellContent()
			{
				Text = oldTextCell.Text,
				TemplatableFontOptions = oldCell.ThemeFontId == 0 ? new Templatable<FontOptions>(ConvertFontOptions(oldTextCell.FontOptions)) : new Templatable<FontOptions>() { TemplateId = oldCell.ThemeFontId },
				AssignedPopupId = oldCell.OnHoverContentId,
				IsPopupAssigned = oldCell.OnHoverContentId != 0
			};
		}

		public PostflopDiagramCellContent ConverPostflopDiagramCellContent(ConvertFrom2_0Lib.Old.PostflopDiagramCell oldDiagramCell, ConvertFrom2_0Lib.Old.TableCell oldCell)
		{
			return new PostflopDiagramCellContent()
			{
				FilterId = oldDiagramCell.FilterId
			};
		}

		public NotesIconCellContent ConvertNotesIcon(ConvertFrom2_0Lib.Old.NotesIcon oldIcon)
		{
			// The new notes icon content is built with no values taken from the old icon.
			return new NotesIconCellContent();
		}

		public ColorRange ConvertColorRange(ConvertFrom2_0Lib.Old.ColorRange oldColorRange)
		{
			return new ColorRange()
			{
				Color = oldColorRange.Color,
				Range = FilterConverter.ConvertRange(oldColorRange.Range)
			};
		}

		public FontOptions ConvertFontOptions(ConvertFrom2_0Lib.Old.FontOptions oldFontOptions)
		{
			return new FontOptions()
			{
				FontSize = oldFontOptions.FontSize,
				Foreground = oldFontOptions.ForegroundStr,
				IsBold = oldFontOptions.IsBold,
				IsUnderlined = oldFontOptions.IsUnderlined
			};
		}

		public DisplayOptions ConvertDisplayOptions(ConvertFrom2_0Lib.Old.DisplayOptions oldOptions)
		{
			// Each old range goes through FilterConverter.ConvertRange. Several fields are renamed
			// on the way, for example PlayersRange to InitialPlayersRange and EstimatedPosition to
			// Position.
			var newOptions = new DisplayOptions()
			{
				InitialPlayersRange = FilterConverter.ConvertRange(oldOptions.PlayersRange),
				BBRange = FilterConverter.ConvertRange(oldOptions.BBRange),
				InitialStacksizeInMRange = FilterConverter.ConvertRange(oldOptions.StacksizeInMRange),
				EffInitialStacksizeInMRange = FilterConverter.ConvertRange(oldOptions.EffStacksizeInMRange),
				InitialStacksizeInBBRange = FilterConverter.ConvertRange(oldOptions.StacksizeInBBRange),
				EffInitialStacksizeInBBRange = FilterConverter.ConvertRange(oldOptions.EffStacksizeInBBRange),
				HandsRange = FilterConverter.ConvertRange(oldOptions.HandsRange),
				Position = oldOptions.EstimatedPosition,
				HerosPosition = oldOptions.EstimatedPositionOfHero,
				IsInPositionToHero = oldOptions.InPositionToHero,
				IsOutOfPositionToHero = oldOptions.OutOfPositionToHero,
				IsReg = oldOptions.IsReg,
				IsFish = oldOptions.IsFish,
				FiltersToHit = oldOptions.FiltersToHit,
				ShowOnPreflop = oldOptions.ShowOnPreflop,
				ShowOnFlop = oldOptions.ShowOnFlop,
				ShowOnTurn = oldOptions.ShowOnTurn,
				ShowOnRiver = oldOptions.ShowOnRiver,
				HerosInitialStacksizeInBBRange = FilterConverter.ConvertRange(oldOptions.HerosStacksizeInBBRange),
				HerosInitialStacksizeInMRange = FilterConverter.ConvertRange(oldOptions.HerosStacksizeInMRange),
				IsInPositionToHeroPreflop = oldOptions.IsInPositionToHeroPreflop,
				IsOutOfPositionToHeroPreflop = oldOptions.IsOutOfPositionToHeroPreflop,
				ExcludingFilters = oldOptions.ExcludingFilters,
				PlayersLeftRange = FilterConverter.ConvertRange(oldOptions.PlayersLeftRange),
				IsZoom = oldOptions.IsZoom,
				IsPacific = oldOptions.IsPacific,
				Ante = FilterConverter.ConvertRange(oldOptions.Ante),
				EffInitialStackVsHeroInBB = FilterConverter.ConvertRange(oldOptions.EffStackVsHeroInBB),
				EffInitialStackVsHeroInM = FilterConverter.ConvertRange(oldOptions.EffStackVsHeroInM),
				Chipsum = FilterConverter.ConvertRange(oldOptions.Chipsum),
				IsNotPacific = oldOptions.IsNotPacific,
				IsIncludingFiltersOR = oldOptions.IsIncludingFiltersOR,
				IsExcludingFiltersOR = oldOptions.IsExcludingFiltersOR
			};

			// Options equal to the defaults become null, so anything that reads converted items or
			// cells must accept a missing DisplayOptions.
			if (newOptions.IsDefault())
				return null;
			return newOptions;
		}
	}
}
