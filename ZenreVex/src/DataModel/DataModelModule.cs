/*
 * Placeholder module whose Initialize method does nothing when called.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    public class DataModelModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
        }
    }
}
