/*
 * Turns each PsdChanged event published on the shared workflow event aggregator into per-filter
 * data-changed notifications, one for each changed filter id, all carrying the event's player and
 * game type.
 */
namespace ZenreVex.DataView
{
    public class FiltersDataChangedEventAggregator : PlayerDataEventAggregator
    {
        public FiltersDataChangedEventAggregator()
        {
            global::Common.Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(OnPsdChanged);
        }

        private void OnPsdChanged(PsdChangedEventArgs e)
        {
            // An empty id list raises no notification, and a null list throws.
            e.ChangedFiltersIds.ForEach(x => OnDataChanged(e.Player, x, e.GameType));
        }
    }

    public class PsdChanged : Microsoft.Practices.Prism.Events.CompositePresentationEvent<PsdChangedEventArgs> { }
    
    public class PsdChangedEventArgs
    {
        public Poker.NicknameRoom Player;
        public Model.GameType GameType;
        public Model.GameTypeOption GameTypeOption;
        public System.Collections.Generic.List<int> ChangedFiltersIds;
        public DataModel.PlayersStatisticsData Psd;
    }
}
