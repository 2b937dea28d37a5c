/*
 * Requests title data from the remote service on the first call and returns that same result for
 * every later call.
 */
using ClientServerCommon;
using Common;

namespace ZenreVex.Hud
{
    public class  RemoteTitleHelperPSSingle : ITableTitleDataHelper
    {
        private readonly object lock_object = new object();
        private TableTitleData titleData = null;

        public TableTitleData GetData(string tableTitle)
        {
            lock (lock_object)
            {
                // Only the first call's title is sent, and later titles are ignored. If the
                // request returned null, the next call sends a new request.
                if (titleData == null)
                {
                    TableTitleDataRequest tableTitleDataRequest = new TableTitleDataRequest()
                    {
                        RoomId = 10,
                        TableTitle = tableTitle
                    };

                    titleData = Workflow.Get<IEncryptedMessageSender>().RequestUntilConnected(tableTitleDataRequest, new RemoteTableTitleDataConnectionLostObserver(tableTitle));
                }

                return titleData;
            }
        }
    }
}
