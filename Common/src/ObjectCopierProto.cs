/*
 * Deep-copies an object by round-tripping it through protobuf-net serialization.
 */
using System.Runtime.CompilerServices;

namespace Common
{
    public class ObjectCopierProto : ObjectCopier.IObjectCopier {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Clone<T>(T source) {
            return ProtoBuf.Serializer.DeepClone<T>(source);
        }
    }
}
