/*
 * Stores objects as XML through XmlSerializer, reading with typeof(T) and writing with the
 * object's runtime type.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Common
{
    public class SaveLoadObjectXML : SaveLoadObjectBase
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override T LoadObject<T>(string path) {
            // FileShare.ReadWrite allows loading while another handle still has the file open for
            // writing.
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(fileStream);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveObject<T>(string path, T obj) {
            if (File.Exists(path))
                File.Delete(path);
            DirectoryHelper.CreateIfNotExists(DirectoryHelper.GetDirectoryAbsolutePath(path));
            // The old file is already deleted and the directory ensured, so the writer opens a new
            // file at path.
            using (TextWriter writer = new StreamWriter(path, false)) {
                var serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(writer, obj);
            }
        }
    }
}
