/*
 * Fetches title data for each table title from a remote service through the encrypted message
 * sender, retrying until connected. It caches each result by title, so each title is requested
 * once and then served from the dictionary.
 */
using System.Collections.Generic;
using ClientServerCommon;
using Common;

namespace ZenreVex.Hud;

public class  RemoteTableTitleDataHelperPs : ITableTitleDataHelper
{
    private Dictionary<string, TableTitleData> titleDatas = new Dictionary<string, TableTitleData>();
    private object titleDatasLock = new object();

    public TableTitleData GetData(string tableTitle)
    {
        // The lock covers both the lookup and the request, so concurrent callers wait while one
        // remote request is in flight, and two callers cannot add the same key.
        lock (titleDatasLock)
        {
            TableTitleData titleData;

            if (!titleDatas.TryGetValue(tableTitle, out titleData))
            {
                titleData = Workflow.Get<IEncryptedMessageSender>().RequestUntilConnected(new TableTitleDataRequest() { RoomId = 10,
                                                                                        TableTitle = tableTitle},
                    new RemoteTableTitleDataConnectionLostObserver(tableTitle));

                titleDatas.Add(tableTitle, titleData);
            }

            return titleData;
        }
    }
}
