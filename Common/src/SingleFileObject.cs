using System;
using System.IO;
using System.Xml.Serialization;
using Common.CompositeEvents;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// A settings object kept in one file per type (Config\{type name}.cg under the working directory):
    /// protobuf for [ProtoContract] types, XML otherwise.
    /// </summary>
    [Serializable]
    public abstract class SingleFileObject<T> : ICloneable<T> where T : SingleFileObject<T>, new()
    {
        static T i;

        static SingleFileObject()
        {
            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Subscribe(x => i = x);
        }

        public static T I => i ?? (i = new T().Load());

        [XmlIgnore]
        public string Path => SingleFileObjectManager.GetPath(typeof(T));

        /// <summary>The saved object, or the default (IHasDefault) or a new one when there is no readable file.</summary>
        public virtual T Load()
        {
            var loaded = File.Exists(Path) ? SingleFileObjectManager.GetService(typeof(T)).TryLoadObject<T>(Path) : null;
            if (loaded == null && File.Exists(Path))
                Logger.Main.LogError("Unable to load " + Path);
            return loaded ?? ((this as IHasDefault<T>)?.Default() ?? new T());
        }

        /// <summary>Writes this object to its file and publishes SingletonChanged&lt;T&gt;.</summary>
        public void Save() => SingleFileObjectManager.Save((T)this);

        /// <summary>A deep copy made the way the object is stored.</summary>
        public virtual T Clone()
        {
            if (Attribute.IsDefined(typeof(T), typeof(ProtoContractAttribute), false))
                return Serializer.DeepClone((T)this);
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
    }

    public static class SingleFileObjectManager
    {
        public static string GetPath(Type type) => Path.Combine(System.Environment.CurrentDirectory, "Config", type.Name + ".cg");

        internal static SaveLoadObjectBase GetService(Type type) =>
            Attribute.IsDefined(type, typeof(ProtoContractAttribute), false) ? (SaveLoadObjectBase)new SaveLoadObjectProto() : new SaveLoadObjectXML();

        /// <summary>Writes obj to its type's file and publishes SingletonChanged&lt;T&gt;.</summary>
        public static void Save<T>(T obj)
        {
            GetService(obj.GetType()).SaveObject(GetPath(obj.GetType()), obj);
            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Publish(obj);
        }

        /// <summary>Like Save, but an object equal to its default leaves no file, so later defaults apply.</summary>
        public static void SaveIfNotDefault<T>(T obj) where T : IHasDefault<T>, IEquatable<T>
        {
            if (!obj.Equals(obj.Default()))
            {
                Save(obj);
                return;
            }
            FileHelper.RemoveIfExists(GetPath(obj.GetType()));
            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Publish(obj);
        }
    }
}
