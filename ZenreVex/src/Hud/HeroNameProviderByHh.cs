/*
 * Keeps the hero name seen in auto-imported hands for one room, subscribing to the
 * HandAutoImported event at construction. GetHeroname prefers the name configured for the room and
 * falls back to the last name captured from imports.
 */
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud;

public class  HeroNameProviderByHh : IHeronameProvider
{
    private readonly Rooms eRoom;
    private string heroName;

    public HeroNameProviderByHh(Rooms room)
    {
        eRoom = room;
        global::Common.Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(ImportHandler_OnHandImported, true);
    }

    /// <summary>
    /// Only hands from this room that carry a hero name and arrive while the auto-import worker is
    /// started overwrite the stored name, so the latest such hand wins.
    /// </summary>
    void ImportHandler_OnHandImported(Hand hand)
    {
        if (hand.Room == eRoom && hand.Heroname != null &&
            AutoImportWorker.IsStarted)
            heroName = hand.Heroname;
    }

    public string GetHeroname()
    {
        return ConfigRooms.I.GetHeroname(eRoom) ?? heroName;
    }
}
