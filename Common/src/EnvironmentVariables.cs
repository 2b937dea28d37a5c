namespace Common.Environment
{
    public static class EnvironmentVariables
    {
        /// <summary>True when the environment variable DEV_MODE is "1" or "true" (a developer's run: no telemetry).</summary>
        public static readonly bool DEV_MODE = System.Environment.GetEnvironmentVariable("DEV_MODE") is string v && (v == "1" || v.ToLowerInvariant() == "true");
    }
}
