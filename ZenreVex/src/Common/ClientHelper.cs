using Common;
using ZenreVex.Database;

namespace ZenreVex.Common
{
    public static class ClientHelper
    {
        /// <summary>The database server in use: the custom one when chosen, else the bundled one.</summary>
        public static ServerConnection ServerConnection => ConfigDbServer.I.ServerConnection;
    }
}
