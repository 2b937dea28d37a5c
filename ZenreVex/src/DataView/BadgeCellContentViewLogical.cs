/*
 * Shows one badge cell only while its badge is active for the given player and game type.
 * Visibility is read from the shared badge cache when the cell is built, and the activation
 * callbacks change it later. GetRootView then builds the badge or returns a collapsed placeholder.
 */
using System.Windows;
using Common;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class BadgeCellContentViewLogical : FrameworkElementLogical
    {
        private readonly BadgeCellContent badgeCellContent;
        /// <summary>
        /// Static, so every cell shares one cache instance.
        /// </summary>
        private static BadgesCache badgesCache = Workflow.Get<BadgesCache>();
        public bool IsVisible;

        public BadgeCellContentViewLogical(BadgeCellContent badgeCellContent, Poker.NicknameRoom player, GameTypeOption gameTypeOption, StatisticsViewContext context, StatisticsViewData data)
        {
            this.badgeCellContent = badgeCellContent;
            IsVisible = badgesCache.IsBadgeActive(badgeCellContent.BadgeId, player, gameTypeOption.Id);
        }

        public void OnBadgeDeactivated()
        {
            // The guard raises RequiresUpdate only when the state actually changes, so repeated
            // notifications cause no redraw.
            if (IsVisible)
            {
                IsVisible = false;
                RequiresUpdate = true;
            }
        }

        public void OnBadgeActivated()
        {
            if (!IsVisible)
            {
                IsVisible = true;
                RequiresUpdate = true;
            }
        }

        public override FrameworkElement GetRootView()
        {
            if (IsVisible)
            {
                return SetProperties(new BadgeViewLogical(badgeCellContent.Badge).GetRootView());
            }

            return new FrameworkElement()
            {
                Visibility = Visibility.Collapsed
            };
        }
    }
}
