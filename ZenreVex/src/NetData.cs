/*
 * Holds a process-wide static slot for the server's asymmetric key answer.
 */
using ClientServerCommon;

namespace ZenreVex
{
    public class NetData
    {
        public static AssymetricOpenedKeyAnswer KeyAnswer;
    }
}
