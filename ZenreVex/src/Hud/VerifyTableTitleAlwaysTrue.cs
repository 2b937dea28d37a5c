/*
 * Accepts every table title without inspecting it.
 */
namespace ZenreVex.Hud;

public class VerifyTableTitleAlwaysTrue : IVerifyTableTitle
{
    public bool Verify(string tableTitle)
    {
        return true;
    }
}
