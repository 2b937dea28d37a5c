/*
 * Stores objects as indented JSON through Json.NET, using a resolver that leaves out properties
 * that cannot be set.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Common
{
    public class SaveLoadObjectJson : SaveLoadObjectBase
    {
        /// <summary>
        /// Public and mutable. Only saving uses it; LoadObject deserializes with Json.NET's default
        /// settings.
        /// </summary>
        public static JsonSerializerSettings Settings;

        static SaveLoadObjectJson() {
            Settings = new JsonSerializerSettings { ContractResolver = new WritablePropertiesOnlyResolver(), Formatting = Formatting.Indented };
        }

        #region ISaveLoadObjectService Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override T LoadObject<T>(string path) {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveObject<T>(string path, T obj) {
            // File.WriteAllText fails when the directory is missing, so DirectoryHelper is called
            // for the path's directory first.
            DirectoryHelper.CreateIfNotExists(DirectoryHelper.GetDirectoryAbsolutePath(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(obj, SaveLoadObjectJson.Settings));
        }
        #endregion
    }

    public class WritablePropertiesOnlyResolver : DefaultContractResolver
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override System.Collections.Generic.IList<Newtonsoft.Json.Serialization.JsonProperty> CreateProperties(System.Type type, Newtonsoft.Json.MemberSerialization memberSerialization) {
            // Drops read-only properties, such as get-only computed ones, so the output holds only
            // what deserialization could assign back.
            return base.CreateProperties(type, memberSerialization).Where(p => p.Writable).ToList();
        }
    }
}
