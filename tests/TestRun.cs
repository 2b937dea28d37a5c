using System.Runtime.CompilerServices;

namespace Tests
{
    static class TestRun
    {
        // The program's developer mode: no telemetry client is made, so nothing is sent from tests.
        [ModuleInitializer]
        internal static void DevMode() => System.Environment.SetEnvironmentVariable("DEV_MODE", "1");

        // The database tests run the modules, whose loads and auto import hold pool threads while they wait, as at start;
        // the pool starts with threads enough that the timed waits of tests running beside them (an external program's output) aren't starved.
        [ModuleInitializer]
        internal static void PoolThreads() => System.Threading.ThreadPool.SetMinThreads(32, 32);
    }
}
