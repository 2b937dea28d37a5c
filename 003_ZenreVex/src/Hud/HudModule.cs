using ZenreVex.Import;
using Common;

namespace ZenreVex.Hud
{
    public class HudModule 
    {
        
        public void Initialize()
        {

            // The same finder instance is registered as IFindTable and handed to HudManager, so
            // both share it.
            var findTable = new FindTableDynamic();
            
            Workflow.RegisterInstance<IFindTable>(findTable);
            Workflow.RegisterInstance<ZoomTablesProvider>(new ZoomTablesProvider());


            Workflow.RegisterInstance<HudManager>(new HudManager(findTable));

        }
    }
}
