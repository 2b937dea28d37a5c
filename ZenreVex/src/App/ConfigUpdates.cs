using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex
{
    /// <summary>The versions whose first-run handlers (UpdateFirstRunner) have run.</summary>
    [ProtoContract]
    public class ConfigUpdates : SingleFileObject<ConfigUpdates>
    {
        [ProtoMember(1)]
        public List<string> RunnedVersions = new List<string>();

        public bool IsRunned(string version) => RunnedVersions.Contains(version);

        public void OnRunned(string version)
        {
            RunnedVersions.Add(version);
            this.Save();
        }
    }
}
