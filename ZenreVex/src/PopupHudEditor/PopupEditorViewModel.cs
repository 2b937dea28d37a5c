/*
 * Popup profile editor view model that previews the edited root popup for the player with the most
 * hands, records a one-time telemetry event when that preview contains a custom filter, and stores
 * the last selected profile id in the editor config.
 */
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Telemetry;

namespace ZenreVex.PopupHudEditor
{
    public class PopupEditorViewModel : EditorViewModel<PopupProfile>
    {
        public PopupEditorViewModel(PopupProfile popupProfile) : base(popupProfile)
        {
        }

        public override void PreviewExecute()
        {
            // When no player is returned, the preview shows nothing.
            Database.PlayerHandsData _playerWithMostHands = PlayersRepository.GetMostActivePlayer();
            if (_playerWithMostHands == null)
                return;

            Popup _previewedPopup = RootPopup.GetModel(RootPopup.Model.CloneByProto());

            // Для отслеживания использования кастомного фильтра
            if (!Telemetric.TrackedOneTimeEvents.Contains(TeleEvents.CustomFilterShownInEditorPreview) &&
                _previewedPopup.GetAllFilterContainers().Select(x => x.FilterId.GetFilter()).NotNull().Any(x => !x.IsBase))
            {
                // Fires only if the event was not yet tracked and some filter container's id
                // resolves to a non-base filter; ids that resolve to null are dropped first.
                Telemetric.TrackEventOnce(TeleEvents.CustomFilterShownInEditorPreview);
            }

            // The context marks this as an editor preview and wraps the previewed popup in a new
            // profile that keeps the current profile's Id.
            StatisticsPopupService.ShowMainPopup(_playerWithMostHands.Player.Nickname, _playerWithMostHands.Player.Room, context: new StatisticsViewContext
                                                 {
                                                     IsEditorsPreview = true,
                                                     PopupProfile = new PopupProfile
                                                                    {
                                                                        Popup = _previewedPopup,
                                                                        Id = Profile.Id
                                                                    }
                                                 });
        }

        /// <summary>
        /// Preview is enabled only when a root popup exists and at least one player is known.
        /// </summary>
        public override bool PreviewCanExecute()
            => RootPopup != null && PlayersRepository.PlayersCount > 0;

        /// <summary>
        /// A null selection still reaches the base class but is not stored.
        /// </summary>
        protected override void OnSelectedProfileChanged(PopupProfile obj)
        {
            base.OnSelectedProfileChanged(obj);
            if (obj != null)
            {
                // Reselecting the same profile causes no config write.
                if (ConfigPopupHudEditor.I.LastSelectedPopupProfileId != obj.Id)
                {
                    ConfigPopupHudEditor.I.LastSelectedPopupProfileId = obj.Id;
                    ConfigPopupHudEditor.I.Save();
                }
            }
        }
    }
}
