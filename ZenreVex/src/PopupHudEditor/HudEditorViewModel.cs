/*
 * Builds the HUD editor's preview and remembers which HUD profile was last selected. Preview picks
 * a sample hand, clones the root popup being edited and opens the replayer with a temporary
 * profile that carries that clone. Changing the selected profile saves the new profile id to the
 * editor config, but only when it differs from the stored one.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Replayer;
using ZenreVex.Telemetry;
using Point = System.Windows.Point;
using System;
using System.Linq;

namespace ZenreVex.PopupHudEditor
{
    public class HudEditorViewModel : EditorViewModel<HudProfile>
    {
        private bool TestConfirm;

        public HudEditorViewModel(HudProfile hudProfile) : base(hudProfile)
        {
        }

        /// <summary>
        /// Preview is offered only once a root popup exists and TestConfirm is false.
        /// </summary>
        public override bool PreviewCanExecute() => RootPopup != null && TestConfirm == false;

        public override void PreviewExecute()
        {
            LogSessions.UserActions.LogMessage("User pressed PREVIEW in hud editor");

            // Hand source in priority order: the configured hand history text, then the first
            // database hand (id above 0) that reached showdown, then the first database hand at
            // all.
            ParseAndProcess.Hand hand = null;
            if (!string.IsNullOrWhiteSpace(ConfigPopupHudEditor.I.PreviewedHandHistory))
                hand = ParseAndProcess.Hand.FromHandHistory(ConfigPopupHudEditor.I.PreviewedHandHistory);

            if (hand == null)
                hand = DatabaseService.GetHandsWithIdGreaterThan(0).CatchExceptions().FirstOrDefault(x=> x.HasShowDown) ?? DatabaseService.GetHandsWithIdGreaterThan(0).CatchExceptions().FirstOrDefault();

            // With no usable hand the preview does nothing.
            if (hand == null) return;

            try
            {
                // The replayer gets a clone of the root popup's model rather than the model the
                // editor holds.
                var popup = RootPopup.GetModel(RootPopup.Model.CloneByProto());

                //track customFilter shown in Preview event
                if (Telemetric.TrackedOneTimeEvents.Contains(Telemetry.TeleEvents.CustomFilterShownInEditorPreview) == false &&
                    popup.GetAllFilterContainers().Select(x => x.FilterId.GetFilter()).NotNull().Any(x => x.IsBase == false))
                {
                    // Sent at most once: the Contains check skips the filter scan after the event
                    // is tracked, and only filters that resolve and are not base filters count.
                    Telemetric.TrackEventOnce(TeleEvents.CustomFilterShownInEditorPreview);
                }

                // A fresh HudProfile carries the cloned popup and the current profile's Id.
                ReplayerService.ShowReplayer(hand, false, null, null, null, true, new HudProfile()
                {
                    Popup = popup,
                    Id = Profile.Id
                }, true);
            }
            catch (Exception e)
            {
                // Preview failures are logged as warnings and not rethrown, so the editor stays
                // open.
                LogSessions.Editor.LogExceptionUnique("in HudEditor.PreviewExecute", e, null, Level.Warning);
            }
        }

        protected override void OnSelectedProfileChanged(HudProfile obj)
        {
            // A null selection is ignored entirely, including the base handling.
            if (obj != null)
            {
                base.OnSelectedProfileChanged(obj);

                // Saving only on a real change means reselecting the same profile writes nothing.
                if (ConfigPopupHudEditor.I.LastSelectedHudProfileId != obj.Id)
                {
                    ConfigPopupHudEditor.I.LastSelectedHudProfileId = obj.Id;
                    ConfigPopupHudEditor.I.Save();
                }
            }
        }
    }
}
