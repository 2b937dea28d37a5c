using Common;

namespace ZenreVex.DataView
{
    public class DataViewModule
    {
        public void Initialize()
        {
            // The services are registered as single shared instances, so every later resolve gets
            // these same objects.
            var playerNotesProvider = new PlayerNotesProvider();
            Workflow.RegisterInstance(playerNotesProvider);
            Workflow.RegisterInstance(new QuickNotesService(playerNotesProvider));
            Workflow.RegisterInstance<IUncheckedHandsService>(new UncheckedHandsService());
            Workflow.RegisterInstance(new FiltersDataChangedEventAggregator());
            Workflow.RegisterInstance(new ImageCache());
        }
    }
}
