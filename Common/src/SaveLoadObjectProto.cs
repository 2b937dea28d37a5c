/*
 * Stores objects in protobuf-net binary form, optionally loading through a custom RuntimeTypeModel
 * set by constructor or by the Model property. A private lock makes loads and saves on one
 * instance run one at a time. Each failure inside the try is logged as a warning and rethrown, so
 * the base class's Try methods turn it into default(T) or false.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Common
{
    public class SaveLoadObjectProto : SaveLoadObjectBase
    {
        RuntimeTypeModel model;
        public RuntimeTypeModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return model; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { model = value; }
        }
        object lockLoad = new object();

        public SaveLoadObjectProto()
        {
        }

        public SaveLoadObjectProto(RuntimeTypeModel model)
        {
            this.model = model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override T LoadObject<T>(string path) {
            lock (lockLoad) {
                try {
                    // With no Model the static Serializer is used. With a Model, passing null as
                    // the existing value makes it create a new T.
                    using (var file = File.OpenRead(path))
                        return (Model == null) ? Serializer.Deserialize<T>(file) : (T)Model.Deserialize(file, null, typeof(T));
                } catch (Exception e) {
                    Logger.Main.LogExceptionUnique("in Proto.LoadObject " + path, e, null, Level.Warning);
                    throw;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveObject<T>(string path, T obj) {
            lock (lockLoad) {
                // Saving works only without a custom Model. This throws before the try, so nothing
                // is logged.
                if (Model != null) throw new NotImplementedException("SaveObject by custom RuntimeTypeModel is not implemented");
                try {
                    // Every save is logged together with the full current stack trace.
                    Logger.Main.LogMessage("SAVE OBJECT : " + path + "\n" + System.Environment.StackTrace);
                    if (File.Exists(path))
                        File.Delete(path);
                    DirectoryHelper.CreateIfNotExists(DirectoryHelper.GetDirectoryAbsolutePath(path));
                    // FileMode.Truncate needs an existing file, so an empty one is created and its
                    // handle closed before the file is reopened.
                    using (File.Create(path)) { }
                    using (FileStream file = new FileStream(path, FileMode.Truncate))
                        Serializer.Serialize(file, obj);
                } catch (Exception e) {
                    Logger.Main.LogExceptionUnique("in Proto.SaveObejct " + path, e, null, Level.Warning);
                    throw;
                }
            }
        }
    }
}
