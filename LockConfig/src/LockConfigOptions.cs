/*
 * Settings for one LockConfigHelper.LockConfig run. A null MaxBb or MaxBuyIn leaves the filters'
 * existing limits unchanged.
 */
namespace LockConfig
{
    public class LockConfigOptions
    {
        public string PackId;
        public string PackName;

        public double? MaxBb;
        public double? MaxBuyIn;

        public bool HideHudsPopupsInEditor;
        public bool HideFiltersInEditor;
        public bool HideDisplayOptionsInHudEditor;
        public bool HideAutoDescriptions;
        public bool RemoveIfNotPurchased;

        public bool HideExpressionStatsInEditor;
    }
}
