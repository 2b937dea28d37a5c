using Common;

namespace ZenreVex.DataView
{
    public class DataViewModule
    {
        public void Initialize()
        {
            // Both services are registered as single shared instances, so every later resolve gets
            // these same objects.
            Workflow.RegisterInstance<IUncheckedHandsService>(new UncheckedHandsService());
            Workflow.RegisterInstance(new FiltersDataChangedEventAggregator());
        }
    }
}
