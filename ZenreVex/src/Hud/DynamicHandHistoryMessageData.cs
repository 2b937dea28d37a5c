/*
 * Minimal IDynamicMessageData with only the shared fields: message kind, game number, table handle
 * and raw message text.
 */
using System;

namespace ZenreVex.Hud
{
    public class DynamicHandHistoryMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }
        public string OriginalMessage { get; set; }
    }
}
