/*
 * Sets up the HUD subsystem in one pass. It builds a single FindTableDynamic and registers it as
 * IFindTable, registers a ZoomTablesProvider and a HudManager, and subscribes the finder to
 * new-hand events. It then starts a message receiver on the UI thread.
 */
using ZenreVex.Import;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Hud
{
    public class HudModule 
    {
        
        public void Initialize()
        {

            var findTable = new FindTableDynamic();
            
            Workflow.RegisterInstance<IFindTable>(findTable);
            Workflow.RegisterInstance<ZoomTablesProvider>(new ZoomTablesProvider());


            // The HudManager gets the same finder instance that was registered above, so both work
            // through one shared object.
            var hudManager = new HudManager(findTable);
            Workflow.RegisterInstance<HudManager>(hudManager);

            // Prism's second Subscribe argument is keepSubscriberReferenceAlive. Passing true
            // keeps a strong reference, so the finder's handler is not dropped by garbage
            // collection.
            Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Subscribe(findTable.OnDynamicMessagesSequenceProcessed, true);

            var receiver = new DynamicMessagesReceiver(hudManager);
            // The receiving window belongs on the UI thread; modules initialize on a worker.
            DispatcherHelper.Invoke(receiver.Start);
            Workflow.RegisterInstance(receiver);
        }
    }
}
