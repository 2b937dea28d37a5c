/*
 * Returns the hero name configured for the room in Room. It falls back to a name stored by
 * ImportHandler_OnHandImported from hands of that room imported while the auto-import worker runs.
 */
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud;

public class HeroNameProviderFromAutoImport : IHeronameProvider
{
    public Rooms Room { get; set; }

    void ImportHandler_OnHandImported(Hand hand)
    {
        if (hand.Room == Room && hand.Heroname != null &&
            AutoImportWorker.IsStarted)
            heroName = hand.Heroname;
    }

    public string GetHeroname()
    {
        return ConfigRooms.I.GetHeroname(Room) ?? heroName;
    }

    private string heroName;
}
