using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>A report group whose winnings are kept in its own currency.</summary>
    public interface IHasCurrency
    {
        Currencies Currency { get; }
    }
}
