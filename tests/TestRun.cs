using System.Runtime.CompilerServices;

namespace Tests
{
    static class TestRun
    {
        // The program's developer mode: no telemetry client is made, so nothing is sent from tests.
        [ModuleInitializer]
        internal static void DevMode() => System.Environment.SetEnvironmentVariable("DEV_MODE", "1");
    }
}
