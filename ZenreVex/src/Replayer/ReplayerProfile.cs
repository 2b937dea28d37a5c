using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>Seat layout for one seat, in fractions of the replayer size.</summary>
    public class ReplayerSeatPositionData
    {
        public Point SeatPosition, HiddenHoldemCard1, HiddenHoldemCard2, ShownHoldemCard1, ShownHoldemCard2, DealerChipPosition, ChipsLeftBottomCorner, ColorMarkerTopLeft;
    }

    /// <summary>
    /// Look of the replayer: sizes and points are fractions of the replayer size. The built-in profile
    /// seats the players on an ellipse; others are read from Replayers\&lt;RootDir&gt;\profile.json (with table.png).
    /// </summary>
    public class ReplayerProfile
    {
        public const string DefaultRootDir = "Default";
        public static string ProfilesDir => Directories.Root + @"\Replayers";

        public string RootDir = DefaultRootDir;
        public double SeatWidth = 0.14, SeatHeight = 0.1, HiddenHoldemCardWidth = 0.035, VisibleHoldemCardWidth = 0.045, BoardCardWidth = 0.06;
        public double ChipWidth = 0.025, ColorMarkerWidth = 0.015, NicknameFontSize = 12, StacksizeFontSize = 12;
        public string StacksizeForeground = "White";
        public Point BoardTopLeftCorner = new Point(0.34, 0.4), PotTopLeftCorner = new Point(0.44, 0.32), PotChipsStartPoint = new Point(0.48, 0.58);
        public int MaxChipHeapsInPot = 8, MaxChipHeapsInBet = 4, MaxChipsInHeap = 10;
        public Point TableCenter = new Point(0.5, 0.47), SeatsRadius = new Point(0.4, 0.37);
        /// <summary>Per table size, explicit seat data (index = seat); when absent the seats are laid on the ellipse.</summary>
        public Dictionary<int, List<ReplayerSeatPositionData>> Seats = new Dictionary<int, List<ReplayerSeatPositionData>>();

        public List<ReplayerChip> Chips = new[] { 0.01, 0.05, 0.25, 1, 5, 25, 100, 500, 1000, 5000, 25000, 100000 }
            .Select((v, i) => new ReplayerChip { Value = v, Color = new[] { "LightGray", "Red", "Green", "White", "Firebrick", "ForestGreen", "Black", "Purple", "Gold", "Orange", "SteelBlue", "Brown" }[i] }).ToList();

        public string TableImagePath => Path.Combine(ProfilesDir, RootDir, "table.png");

        /// <summary>Null when the seat is outside the table.</summary>
        public ReplayerSeatPositionData GetSeatData(int seat, int tableSize)
        {
            if (seat < 0 || seat >= tableSize)
                return null;
            if (Seats.TryGetValue(tableSize, out List<ReplayerSeatPositionData> seats) && seat < seats.Count)
                return seats[seat];
            double angle = Math.PI / 2 + 2 * Math.PI * seat / tableSize;
            Point center = new Point(TableCenter.X + SeatsRadius.X * Math.Cos(angle), TableCenter.Y + SeatsRadius.Y * Math.Sin(angle));
            Point toTable(double part) => new Point(center.X + (TableCenter.X - center.X) * part, center.Y + (TableCenter.Y - center.Y) * part);
            double top = center.Y - SeatHeight / 2, left = center.X - SeatWidth / 2;
            return new ReplayerSeatPositionData
            {
                SeatPosition = new Point(left, top),
                HiddenHoldemCard1 = new Point(center.X - HiddenHoldemCardWidth, top - 0.07),
                HiddenHoldemCard2 = new Point(center.X, top - 0.07),
                ShownHoldemCard1 = new Point(center.X - VisibleHoldemCardWidth, top - 0.09),
                ShownHoldemCard2 = new Point(center.X, top - 0.09),
                DealerChipPosition = toTable(0.25),
                ChipsLeftBottomCorner = toTable(0.4),
                ColorMarkerTopLeft = new Point(left, top),
            };
        }

        public static List<ReplayerProfile> All => _all ?? (_all = GetProfiles());
        private static List<ReplayerProfile> _all;

        /// <summary>The built-in profile followed by those found in ProfilesDir.</summary>
        public static List<ReplayerProfile> GetProfiles()
        {
            List<ReplayerProfile> profiles = new List<ReplayerProfile> { new ReplayerProfile() };
            if (Directory.Exists(ProfilesDir))
                foreach (string file in Directory.GetDirectories(ProfilesDir).Select(x => Path.Combine(x, "profile.json")).Where(File.Exists))
                {
                    ReplayerProfile profile = JsonConvert.DeserializeObject<ReplayerProfile>(File.ReadAllText(file));
                    profile.RootDir = Path.GetFileName(Path.GetDirectoryName(file));
                    profiles.Add(profile);
                }
            return profiles;
        }

        /// <summary>The profile last chosen for the room, else the built-in one.</summary>
        public static ReplayerProfile GetProfile(List<ReplayerProfile> profiles, Rooms room)
        {
            ConfigReplayer.I.ReplayersForRooms.TryGetValue(room, out string rootDir);
            return profiles.FirstOrDefault(x => x.RootDir == rootDir) ?? profiles[0];
        }
    }
}
