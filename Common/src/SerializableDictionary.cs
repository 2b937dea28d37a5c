/*
 * Adds XML serialization to a dictionary by implementing IXmlSerializable with hand-written read
 * and write logic. Each entry is an item element holding a key element and a value element. Each
 * key and value is serialized with an XmlSerializer for its own type. ReadXml expects exactly the
 * layout WriteXml produces, inside a wrapper element that the calling serializer supplies.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Common
{
    [XmlRoot("dictionary")]
    [System.Serializable]
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SerializableDictionary() 
        { }
        #endregion
        #region IXmlSerializable Members
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // Returning null is the expected IXmlSerializable result when no schema is provided.
            return null;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            
            // An empty wrapper such as <dictionary/> has no end tag, so its emptiness is noted
            // before Read moves past it, and the method returns with no entries added.
            var wasEmpty = reader.IsEmptyElement;
            reader.Read();
            
            if (wasEmpty)
            {
                return;
            }
            
            // The loop runs until the wrapper's end tag and reads one item per pass.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                
                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                
                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                
                // Dictionary.Add throws ArgumentException when XML repeats a key, and entries
                // already read stay in the dictionary.
                Add(key, value);
                
                reader.ReadEndElement();
                // MoveToContent skips whitespace between items, so the EndElement test in the loop
                // sees the next real node.
                reader.MoveToContent();
            }
            
            // Consumes the wrapper's end tag so the reader is left after this dictionary for the
            // caller.
            reader.ReadEndElement();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteXml(XmlWriter writer)
        {
            // Serializers are created on every call; no start tag is written for the wrapper,
            // because the caller has already opened it.
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            
            foreach (var key in this.Keys)
            {
                writer.WriteStartElement("item");
                
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();
                
                writer.WriteStartElement("value");
                var value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();
                
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
