/*
 * Presents one room's settings for editing. SetModel fills display values derived from the room:
 * its full name, its HhConverters and integrated side software with download links for the current
 * language, and flags for dynamic HUD support. It also loads the editable hero name, seat options
 * and time zone shift. GetModel writes back only those three editable values, turning a blank hero
 * name and a shift equal to the room default into null.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZenreVex.Config
{
    public class RoomOptionsViewModel : ViewModelBase<RoomOptions>
    {
        public RoomOptionsViewModel(RoomOptions model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }


        #region Properties

        /// <summary>
        /// Room and the other plain properties below raise no change notification. SetModel assigns
        /// them, and GetModel does not read them back.
        /// </summary>
        private Rooms room;
        public Rooms Room
        {
            get { return room; }
            set { room = value; }
        }

        private string roomName;
        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; }
        }

        private bool requiresConverter;
        public bool RequiresConverter
        {
            get { return requiresConverter; }
            set { requiresConverter = value; }
        }

        private bool requiresSideSoftware;
        public bool RequiresSideSoftware
        {
            get { return requiresSideSoftware; }
            set { requiresSideSoftware = value; }
        }

        private bool supportsDynamicHUD;
        public bool SupportsDynamicHUD
        {
            get { return supportsDynamicHUD; }
            set { supportsDynamicHUD = value; }
        }

        private List<ExternalSoftwareViewModel> converters;
        public List<ExternalSoftwareViewModel> Converters
        {
            get { return converters; }
            set { converters = value; }
        }

        private List<ExternalSoftwareViewModel> sideSoftwares;
        public List<ExternalSoftwareViewModel> SideSoftwares
        {
            get { return sideSoftwares; }
            set { sideSoftwares = value; }
        }

        private List<int> availableTimeZones;

        public List<int> AvailableTimeZones
        {
            get { return availableTimeZones; }
            set { availableTimeZones = value; }
        }

        private ObservableCollection<Config.PreferedSeatOptionViewModel> seatOptions;
        public ObservableCollection<Config.PreferedSeatOptionViewModel> SeatOptions
        {
            get { return seatOptions; }
            set
            {
                seatOptions = value;

                RaisePropertyChanged("SeatOptions");
            }
        }

        private string heroName;

        public string HeroName
        {
            get { return heroName; }
            set
            {
                heroName = value;

                RaisePropertyChanged("HeroName");
            }
        }

        private int timeZoneShiftHours;
        public int TimeZoneShiftHours
        {
            get { return timeZoneShiftHours; }
            set
            {
                timeZoneShiftHours = value;

                RaisePropertyChanged("TimeZoneShiftHours");
            }
        }

        #endregion

        public override void SetModel(RoomOptions model)
        {
            Room = model.Room;

            RoomName = RoomsExtensions.FullName(model.Room);

            // Each link is chosen per item: the Russian link when the configured language is
            // Русский, otherwise the English one.
            Converters =
                RoomsExtensions.HhConverters(model.Room)
                    .Select(x =>
                    new ExternalSoftwareViewModel(x.Name(),
                    ConfigLanguage.I.Language == Common.Languages.Русский ? x.DownloadLinkRu() : x.DownloadLinkEn()))
                    .ToList();

            SideSoftwares =
                RoomsExtensions.IntegratedSideSoftwares(model.Room)
                               .ToList(x =>
                               new ExternalSoftwareViewModel(x.ToString(),
                    ConfigLanguage.I.Language == Common.Languages.Русский ? x.DownloadUrlRu() : x.DownloadUrlEn()));

            // Dynamic HUD counts as supported when the room has own injection or at least one
            // integrated side software. Side software is required only in the second case, e.g. a
            // room without own injection but with one integrated tool has both SupportsDynamicHUD
            // and RequiresSideSoftware true.
            SupportsDynamicHUD = model.Room.IsOwnInjectionSupported() || model.Room.IntegratedSideSoftwares().Count > 0;

            RequiresSideSoftware = SupportsDynamicHUD && !model.Room.IsOwnInjectionSupported();
            // RequiresConverter depends only on IsSupported, not on the HUD flags above.
            RequiresConverter = !model.Room.IsSupported();

            HeroName = model.HeroName;

            // A null seat option list becomes an empty collection, so the view and GetModel always
            // have a collection to enumerate.
            SeatOptions = (model.SeatOptions ?? new List<PreferedSeatOption>())
                .Select(x => new Config.PreferedSeatOptionViewModel(x)).ToObservableCollection();

            // A stored null means no custom shift was saved, so the room's default shift is shown.
            if (model.CustomTimeZoneShiftHrs == null)
                TimeZoneShiftHours = TimeShiftHelper.GetDefaultTimeShift(model.Room);

            else
                TimeZoneShiftHours = model.CustomTimeZoneShiftHrs.Value;
        }

        public override RoomOptions GetModel(RoomOptions model)
        {
            // Empty or whitespace-only names are stored as null; any other name is trimmed, e.g. "
            // Hero " becomes "Hero".
            model.HeroName = string.IsNullOrWhiteSpace(HeroName) ? null : HeroName.Trim();

            model.SeatOptions = SeatOptions.Select(x => x.GetModel()).ToList();

            // A shift equal to the room default is saved as null, so the next SetModel shows the
            // default again. With a default of 2, entering 2 stores null and entering 5 stores 5.
            model.CustomTimeZoneShiftHrs = TimeZoneShiftHours == TimeShiftHelper.GetDefaultTimeShift(model.Room) ? (int?)null : TimeZoneShiftHours;

            return model;
        }
    }
}
