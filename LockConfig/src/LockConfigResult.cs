/*
 * Number of items of each kind written by one lock run.
 */
namespace LockConfig
{
    public class LockConfigResult
    {
        public int FiltersLocked;
        public int PopupProfilesLocked;
        public int HudProfilesLocked;
        public int ExpressionStatsLocked;
    }
}
