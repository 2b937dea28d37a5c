using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>Shows the progress of Loader.LoadAsync and the licence server connection.</summary>
    public interface ILoadStatusObserver : IConnectionObserver
    {
        void OnStatusChanged(string status);
    }

    /// <summary>Work done once, on the first start of the given version.</summary>
    public interface IUpdateStartupHandler
    {
        string Version { get; }

        void OnUpdatedFirstRun();
    }
}
