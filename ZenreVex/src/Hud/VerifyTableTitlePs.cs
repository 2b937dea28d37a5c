/*
 * Accepts a title only when it contains "logged in" in any case and also contains a slash.
 */
namespace ZenreVex.Hud;

public class VerifyTableTitlePs : IVerifyTableTitle
{
    public bool Verify(string tableTitle)
    {
        return tableTitle.ToLower().Contains("logged in") && tableTitle.Contains("/");
    }
}
