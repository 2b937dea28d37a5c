/*
 * Wraps a BorderOptions value for protobuf and binary serialization. Convert works as a factory,
 * building a new instance around its argument without changing this one.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
   [System.Serializable]
   [ProtoBuf.ProtoContract]
   public class TemplatedBorder : MultiEntity, IConverter<BorderOptions, TemplatedBorder>
   {
      [ProtoBuf.ProtoMember(1)]
      public BorderOptions BorderOptions;

      public TemplatedBorder Convert(BorderOptions obj)
      {
         return new TemplatedBorder
         {
            BorderOptions = obj
         };
      }
   }
}
