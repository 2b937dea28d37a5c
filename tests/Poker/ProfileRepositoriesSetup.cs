using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace Tests.Poker
{
    /// <summary>Empty profile repositories, as ModelModule registers them, so parsed hands find their default game types.</summary>
    internal static class ProfileRepositoriesSetup
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Workflow.RegisterInstance(new Repository<HudProfile>());
            Workflow.RegisterInstance(new Repository<PopupProfile>());
        }
    }
}
