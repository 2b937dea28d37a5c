using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace Tests.DataView
{
    [Collection("CurrentDirectory")]
    public class DataViewTests
    {
        static ReportHandData Hand(DateTime date, int amountWon, Positions position = Positions.BTN, int tableSize = 6, Rooms room = Rooms.PokerStars)
        {
            var data = new ReportHandData { Date = date, AmountWon = amountWon, BBAmount = 100, InitialStackSize = 10000 };
            data.TableSize = tableSize;
            data.Position = position;
            data.Room = room;
            return data;
        }

        [Fact]
        public void ReportPoliciesGroupHandsByPositionAndRoom()
        {
            var now = DateTime.Now;
            Assert.Equal(Positions.UTG, new PositionsReportPolicy().GetGroup(Hand(now, 0, Positions.MP1)));
            Assert.Equal(Positions.MP, new PositionsReportPolicy().GetGroup(Hand(now, 0, Positions.MP2)));
            Assert.Equal(Positions.BTN, new PositionsReportPolicy().GetGroup(Hand(now, 0, Positions.BTN)));
            Assert.Equal(Rooms.Pacific, new RoomsReportPolicy().GetGroup(Hand(now, 0, room: Rooms.Pacific)));
        }

        [Fact]
        public void FreshReportFilterHitsAllHandsAndShowdownFilterRestricts()
        {
            var filter = new ReportFilter();
            Assert.True(filter.HitsAllHands());
            Assert.True(filter.ReportHandDataFilter.Hits(Hand(DateTime.Now, 100)));

            filter.ReportHandDataFilter.WentToShowdown = true;
            Assert.False(filter.ReportHandDataFilter.HitsAllHands());
            Assert.False(filter.ReportHandDataFilter.Hits(Hand(DateTime.Now, 100)));
        }

        [Fact]
        public void DateRangeYesterdayHitsOnlyYesterday()
        {
            var range = new ReportDateRange { Yesterday = true };
            Assert.True(range.Hits(DateTime.Today.AddHours(-12)));
            Assert.False(range.Hits(DateTime.Today.AddDays(-2)));
            Assert.True(new ReportDateRange().Hits(DateTime.Today.AddYears(-5)));
        }

        [Fact]
        public void TournamentBuyInRowTitleShowsBuyInAndRake()
        {
            var info = new TournamentInfo { BuyIn = 11, Rake = 1, Currency = Currencies.Dollar };
            var group = new BuyInGroupPolicy().GetGroup(new PlayerTournamentSummary(), info);
            Assert.Equal("$10+$1", new BuyinsReportRowTitleConverter().Convert(group));
        }

        [Fact]
        public void WinGraphPointsAreCumulativeAndNormalised()
        {
            var start = DateTime.Now.AddHours(-1);
            var hands = new List<ReportHandData> { Hand(start.AddMinutes(1), -100), Hand(start, 300) };
            var data = WinGraphHelper.GetWinGraphViewData(hands, new WinGraphOptions { IsNetWonShown = true, AmountUnits = AmountUnits.BigBlind }, out var summary, 1000);

            Assert.Equal(3, data.WinGraphPoints.Count);
            Assert.Equal(1.0, data.WinGraphPoints.Last().X);
            // Cumulative 0, 3, 2 BB in the range [0; 3]: Y is 1 at the bottom (0 BB) and 0 at the top.
            Assert.Equal(new[] { 1.0, 0.0, 1 / 3.0 }, data.WinGraphPoints.Select(x => Math.Round(x.AmountWon, 6)).ToArray(), new RoundedComparer());
            Assert.Equal(2, summary.NetWon, 6);
            Assert.Equal(100, summary.WinRateBb100, 6);
        }

        [Fact]
        public void SessionsSplitAtThirtyMinuteGap()
        {
            var start = DateTime.Today.AddHours(10);
            var hands = new[] { Hand(start, 100), Hand(start.AddMinutes(20), -50), Hand(start.AddMinutes(55), 200) };

            var sessions = SessionsHelper.GetSessions(hands, out var summary);

            Assert.Equal(2, sessions.Count);
            Assert.Equal(TimeSpan.FromMinutes(20), sessions[0].Length);
            Assert.Equal(2, sessions[0].WinningsData.HandsCount);
            Assert.Equal(3, summary.WinningsData.HandsCount);
        }

        [Fact]
        public void PlayerNotesAreSavedAndLoadedBack()
        {
            var player = new NicknameRoom { Nickname = "notes test?", Room = Rooms.PokerStars };
            var notes = new PlayerNotes
            {
                Player = player,
                Notes = new List<Note> { new Note { NoteGroupName = "Preflop notes", NoteBoxData = new NoteBoxData { DocumentsXaml = "<FlowDocument/>", NotedHands = new List<NotedHand>() } } }
            };
            var saveLoad = new PlayerNotesSaveLoad();
            try
            {
                saveLoad.SaveNotes(notes);
                var loaded = new PlayerNotesProvider().GetNotes(player);
                Assert.Equal("Preflop notes", loaded.Notes.Single().NoteGroupName);
                Assert.Equal("<FlowDocument/>", loaded.Notes.Single().NoteBoxData.DocumentsXaml);
            }
            finally
            {
                notes.Notes.Clear();
                saveLoad.SaveNotes(notes);
            }

            Assert.Null(saveLoad.LoadItem(player));
        }

        [Fact]
        public void NoteAddedForPlayerWithoutNotesIsSaved()
        {
            var player = new NicknameRoom { Nickname = "no notes yet", Room = Rooms.PokerStars };
            var provider = new PlayerNotesProvider();
            var note = new Note { NoteGroupName = "Quick", NoteBoxData = new NoteBoxData { DocumentsXaml = "<FlowDocument/>", NotedHands = new List<NotedHand>() } };

            // As QuickNotesService.AddQuickNote stores it.
            var notes = provider.GetNotes(player);
            notes.Notes.Insert(0, note);
            provider.SaveNotes(notes);
            try
            {
                Assert.Equal("Quick", new PlayerNotesProvider().GetNotes(player).Notes.Single().NoteGroupName);
            }
            finally
            {
                notes.Notes.Clear();
                new PlayerNotesSaveLoad().SaveNotes(notes);
            }
        }

        [Fact]
        public void PreflopDiagramCellNumbers()
        {
            Assert.Equal(1, PreflopDiagramHelper.GetCellNmbFromAJs("AKs"));
            Assert.Equal(13, PreflopDiagramHelper.GetCellNmbFromAJs("AKo"));
            Assert.Equal("AKs", PreflopDiagramHelper.ToPreflopCellAbbr(0, 1));
        }

        [Fact]
        public void BigPotPoliciesOfHandsTabs()
        {
            var hand = Hand(DateTime.Now, 2500);
            Assert.True(new BitPotPolicyByPotSize().IsBigWin(hand));
            Assert.False(new BitPotPolicyByPotSize().IsBigLoss(hand));
            // 10 BB is not big by size, but 1000 of a 2000 stack is half of it.
            var tourneyHand = new ReportHandData { AmountWon = -1000, BBAmount = 100, InitialStackSize = 2000 };
            Assert.False(new BitPotPolicyByPotSize().IsBigLoss(tourneyHand));
            Assert.True(new BigPotPolicyTournaments().IsBigLoss(tourneyHand));
        }

        [Fact]
        public void ColorMarkerIsSavedOnlyWhenItChanged()
        {
            var provider = new FakeColorMarkersProvider { Marker = new ColorMarker { Id = Guid.NewGuid() } };
            global::Common.Workflow.RegisterInstance<ZenreVex.Database.IColorMarkersProvider>(provider);
            var dialog = new ColorMarkerDialogViewModel(new NicknameRoom { Nickname = "marked", Room = Rooms.PokerStars }, null);

            dialog.ColorMarker = new ColorMarker { Id = provider.Marker.Id };
            dialog.OnParentWindowClosing();
            Assert.Equal(0, provider.SetCount);

            dialog.ColorMarker = new ColorMarker { Id = Guid.NewGuid() };
            dialog.OnParentWindowClosing();
            Assert.Equal(1, provider.SetCount);
        }

        class FakeColorMarkersProvider : ZenreVex.Database.IColorMarkersProvider
        {
            public ColorMarker Marker;
            public int SetCount;
            public ColorMarker GetMarkerSetByUser(NicknameRoom player) => Marker;
            public PlayerColorMarker GetMarker(NicknameRoom player, GameTypeOption gameTypeOption) => null;
            public void SetMarker(NicknameRoom player, ColorMarker colorMarker) => SetCount++;
        }

        class RoundedComparer : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => Math.Abs(x - y) < 1e-6;
            public int GetHashCode(double obj) => 0;
        }
    }
}
