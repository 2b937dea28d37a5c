using Common;

namespace ZenreVex.Replayer
{
    public class ReplayerModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance(new ReplayerService());
        }
    }
}
