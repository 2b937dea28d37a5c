/*
 * Protobuf-serializable wrapper around a background string. Convert ignores the instance's own
 * state and returns a new wrapper around the given string.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
   [ProtoBuf.ProtoContract]
   public class TemplatedBackground : MultiEntity, IConverter<string, TemplatedBackground>
   {
      [ProtoBuf.ProtoMember(1)]
      public string Background;
      public TemplatedBackground Convert(string obj)
      {
         return new TemplatedBackground {Background = obj};
      }
   }
}
