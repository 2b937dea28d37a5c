/*
 * Exposes AllDatabaseTypes, the flag combination of HM1, HM2, PT4, H2N2 and H2N3, set once by the
 * static constructor.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Database
{
    public static class DatabaseTypesExtensions
    {
        public static DatabaseTypes AllDatabaseTypes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DatabaseTypesExtensions()
        {
            AllDatabaseTypes = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4 | DatabaseTypes.H2N2 | DatabaseTypes.H2N3;
        }
    }
}
