using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>The bet sizings offered in filters; a filter may carry its own list (Filter.BetSizing).</summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigBetSizingViewModel))]
    public class ConfigBetSizing : SingleFileObject<ConfigBetSizing>
    {
        public new static ConfigBetSizing I => _i ?? (_i = new ConfigBetSizing().Load());
        private static ConfigBetSizing _i;

        [ProtoMember(1)]
        public List<BetSizingOption> BetSizingOptions = new List<BetSizingOption>();

        public IEnumerable<BetSizingOption> GetOptions(ActionTypes actionType, HandStage handStage)
        {
            return BetSizingOptions.Where(x => x.ActionType == actionType && x.HandStage == handStage);
        }
    }

    /// <summary>Folders watched for new hand histories and the other tracker's database to import from.</summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigAutoImportViewModel))]
    public class ConfigAutoImport : SingleFileObject<ConfigAutoImport>
    {
        [ProtoMember(1)]
        public List<string> AutoImportFolders = new List<string>();

        [ProtoMember(2)]
        public string ArchiveDirectory;

        [ProtoMember(3)]
        public bool EnableArchive;

        [ProtoMember(4)]
        public bool EnableImportFromSideTracker;

        [ProtoMember(5)]
        public string SideDatabaseName;

        [ProtoMember(6)]
        public ServerConnection SideServerConnection;

        [ProtoMember(7, IsRequired = true)]
        public int CheckHandsIntervalMs = 1000;

        [ProtoMember(8, IsRequired = true)]
        public int MonitorNewHandsIntervalMs = 1000;

        [ProtoMember(9, IsRequired = true)]
        public int SavePlayersIntervalMs = 60000;

        /// <summary>The other tracker's database service, found on first use; null when there is none.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public Lazy<ISideTrackerService> SideTrackerService;

        public ConfigAutoImport()
        {
            ResetSideTrackerService();
        }

        public void ResetSideTrackerService()
        {
            SideTrackerService = new Lazy<ISideTrackerService>(() =>
                SideServerConnection == null || string.IsNullOrWhiteSpace(SideDatabaseName) ? null : SideTrackersHelper.GetSideTrackerService(SideServerConnection, SideDatabaseName));
        }
    }

    [Serializable]
    [ProtoContract]
    public class ConfigColorMarkers : SingleFileObject<ConfigColorMarkers>
    {
        public new static ConfigColorMarkers I => _i ?? (_i = new ConfigColorMarkers().Load());
        private static ConfigColorMarkers _i;

        [ProtoMember(1)]
        public List<ColorMarker> ColorMarkers = new List<ColorMarker>();
    }

    /// <summary>How stat values are shown in HUDs and popups.</summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigDataViewGeneralViewModel))]
    public class ConfigDataViewGeneral : SingleFileObject<ConfigDataViewGeneral>
    {
        public new static ConfigDataViewGeneral I => _i ?? (_i = new ConfigDataViewGeneral().Load());
        private static ConfigDataViewGeneral _i;

        [ProtoMember(1, IsRequired = true)]
        public double MaxValueToDisplayOneDecimal = 10;

        [ProtoMember(2, IsRequired = true)]
        public bool Display99InsteadOf100 = true;

        [ProtoMember(3, IsRequired = true)]
        public double OppsFontSize = 9;

        [ProtoMember(4)]
        public string OppsForegroundBrush = "#FF9A9A9A";

        [ProtoMember(5, IsRequired = true)]
        public int MaxOppsToShowOpps = 100;

        [ProtoMember(6, IsRequired = true)]
        public double StatOpacityInCaseOfSmallSample = 0.5;

        [ProtoMember(7, IsRequired = true)]
        public int MaxOppsToEnableStatOpacity = 10;

        [ProtoMember(8)]
        public bool IsOpportunitiesInScopes;

        [ProtoMember(9, IsRequired = true)]
        public double BadgesSize = 16;

        [ProtoMember(10)]
        public bool DisplayDecimalOnlyForNonStandartStats;
    }

    /// <summary>HUD placement and behaviour.</summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigHudGeneralViewModel))]
    public class ConfigHudGeneral : SingleFileObject<ConfigHudGeneral>
    {
        public new static ConfigHudGeneral I => _i ?? (_i = new ConfigHudGeneral().Load());
        private static ConfigHudGeneral _i;

        [ProtoMember(1, IsRequired = true)]
        public double HudAreaGapX = 1;

        [ProtoMember(2, IsRequired = true)]
        public double HudAreaGapY = 3;

        [ProtoMember(3)]
        public bool HideHudIfFolded;

        [ProtoMember(4)]
        public bool IsHudLocked;

        [ProtoMember(5)]
        public bool CustomGapBetweenStats;

        [ProtoMember(6, IsRequired = true)]
        public double GapBetweenStatsX = 3;

        [ProtoMember(7, IsRequired = true)]
        public double GapBetweenStatsY = 3;

        [ProtoMember(8)]
        public bool HideHudIfHeroFolded;

        [ProtoMember(9, IsRequired = true)]
        public bool EnableHudScaling = true;

        [ProtoMember(10)]
        public bool EnableHudBasedOnConvertedHh;

        [ProtoMember(11)]
        public bool UpdateHudOnlyOnHerosAction;
    }

    /// <summary>Which hands the notes icon lists.</summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigNotesIconViewModel))]
    public class ConfigNotesIcon : SingleFileObject<ConfigNotesIcon>
    {
        public new static ConfigNotesIcon I => _i ?? (_i = new ConfigNotesIcon().Load());
        private static ConfigNotesIcon _i;

        [ProtoMember(1, IsRequired = true)]
        public bool ToShowOnlyWithShowdown = true;

        [ProtoMember(2)]
        public double MinPotSizeToShowInBB;
    }

    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigReplayerViewModel))]
    public class ConfigReplayer : SingleFileObject<ConfigReplayer>
    {
        public new static ConfigReplayer I => _i ?? (_i = new ConfigReplayer().Load());
        private static ConfigReplayer _i;

        [ProtoMember(1, IsRequired = true)]
        public bool ShowOpponentsCards = true;

        [ProtoMember(2, IsRequired = true)]
        public bool ShowHerosCards = true;

        [ProtoMember(3)]
        public bool ShowBbsInsteadOfAmounts;

        [ProtoMember(4, IsRequired = true)]
        public int AutoPlayActionIntervalMs = 1000;

        [ProtoMember(5)]
        public bool SynscronizeHUDWithRealGame;

        [ProtoMember(6)]
        public bool ReplayerAlwaysOnTop;

        [ProtoMember(7)]
        public double ReplayerWidth;

        /// <summary>The replayer profile folder last chosen per room.</summary>
        [ProtoMember(8)]
        public Dictionary<Rooms, string> ReplayersForRooms = new Dictionary<Rooms, string>();
    }

    [Serializable]
    [ProtoContract]
    public class ConfigPreflopDiagram : SingleFileObject<ConfigPreflopDiagram>
    {
        public new static ConfigPreflopDiagram I => _i ?? (_i = new ConfigPreflopDiagram().Load());
        private static ConfigPreflopDiagram _i;

        [ProtoMember(1, IsRequired = true)]
        public int LastCreatedDiagramSizeId = 4;

        [ProtoMember(2)]
        public string SuitBackground = "#FF3B4F63";

        [ProtoMember(3)]
        public string OffsuitBackground = "#FF4F3B3B";

        [ProtoMember(4)]
        public bool DoNotDisplaySecondDiagramAtAll;

        [ProtoMember(5)]
        public bool DoNotDisplayDoubleDiagramInHUD;

        [ProtoMember(6)]
        public bool DoNotDisplaySecondDiagramInMainPopup;

        [ProtoMember(7)]
        public bool DisplaySecondDiagramSeparateInStatsPopup;

        [ProtoMember(8, IsRequired = true)]
        public bool DisplayAlternativeRangeInHUD = true;

        [ProtoMember(9, IsRequired = true)]
        public bool DisplayAlternativeRangeInPopups = true;

        [ProtoMember(10, IsRequired = true)]
        public bool DisplayAlternativeRangeInStatInfo = true;

        [ProtoMember(11)]
        public bool SeparateAlternativeRangeInStatInfo;
    }

    [Serializable]
    [ProtoContract]
    public class ConfigLanguage : SingleFileObject<ConfigLanguage>
    {
        public new static ConfigLanguage I => _i ?? (_i = new ConfigLanguage().Load());
        private static ConfigLanguage _i;

        [ProtoMember(1, IsRequired = true)]
        public Languages Language = LanguageHelper.GetDefaultLanguage();
    }

    [Serializable]
    [ProtoContract]
    public class ConfigHandHistory : SingleFileObject<ConfigHandHistory>
    {
        public new static ConfigHandHistory I => _i ?? (_i = new ConfigHandHistory().Load());
        private static ConfigHandHistory _i;

        [ProtoMember(1, IsRequired = true)]
        public bool ShowHandDate = true;
    }
}

namespace ZenreVex.Config
{
    /// <summary>A converter or side tool a room needs, with where to download it.</summary>
    public class ExternalSoftwareViewModel : ObservableObject
    {
        public ExternalSoftwareViewModel(string name, string downloadLink)
        {
            Name = name;
            DownloadLink = downloadLink;
        }

        public string Name { get; }

        public string DownloadLink { get; }
    }
}
