/*
 * Writes Hud log messages when the connection drops or comes back during a remote title-data
 * request, naming the table title given at construction so each message shows which request was
 * affected.
 */
using ClientServerCommon;
using ZenreVex.Common;

namespace ZenreVex.Hud;

public class RemoteTableTitleDataConnectionLostObserver : IConnectionObserver
{
    public RemoteTableTitleDataConnectionLostObserver(string tableTitle)
    {
        this.tableTitle = tableTitle;
    }

    public void OnConnectionLost()
    {
        LogSessions.Hud.LogMessage("Connection lost while  remote parsing of tableTitleData = " + tableTitle);
    }

    public void OnReconnected()
    {
        LogSessions.Hud.LogMessage("Reconnected while  remote parsing of tableTitleData = " + tableTitle);
    }

    private readonly string tableTitle;
}
