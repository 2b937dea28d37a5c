using System;

namespace ClientServerCommon
{
    /// <summary>A version "a.b.c.d".</summary>
    public class CalsaLiaVersionInfo
    {
        public int FirstVersionNumber { get; set; }
        public int SecondVersionNumber { get; set; }
        public int ThirdVersionNumber { get; set; }
        public int FourthVersionNumber { get; set; }

        public static CalsaLiaVersionInfo Parse(string version)
        {
            var parts = version.Split('.');
            if (parts.Length != 4)
                throw new FormatException("Expected a.b.c.d, got " + version);
            return new CalsaLiaVersionInfo
            {
                FirstVersionNumber = int.Parse(parts[0]), SecondVersionNumber = int.Parse(parts[1]),
                ThirdVersionNumber = int.Parse(parts[2]), FourthVersionNumber = int.Parse(parts[3])
            };
        }
    }
}
