/*
 * Carries the server connection, database name and database type chosen in the database dialog.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Database {
    using System;
    using Common;
    
    public class DatabaseDialogResult
    {
        public global::Common.ServerConnection ServerConnection;
        public String DatabaseName;
        public DatabaseTypes DatabaseType;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DatabaseDialogResult()
        {
        }
    }
}
