/*
 * Wraps a FontOptions value in a serializable, protobuf-tagged multi-entity, with Convert building
 * a new instance around given options.
 */
using Common;
using ZenreVex.Common;
using JetBrains.Annotations;

namespace ZenreVex.Model
{
   [System.Serializable]
   [ProtoBuf.ProtoContract]
   public class TemplatedFont : MultiEntity, IConverter<FontOptions, TemplatedFont>
   {
      [ProtoBuf.ProtoMember(1)]
      public FontOptions FontOptions;
      
      /// <summary>
      /// Reads no state of the instance it is called on; the result holds the same FontOptions
      /// reference.
      /// </summary>
      public TemplatedFont Convert(FontOptions obj)
      {
         return new TemplatedFont
         {
            FontOptions = obj
         };
      }
   }
}
