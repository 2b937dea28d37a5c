namespace ZenreVex.DataView
{
    /// <summary>Unit money amounts are shown in; Dollars is the same unit as USD.</summary>
    public enum AmountUnits
    {
        BigBlind,
        USD,
        EUR,
        GBP,
        Chip,
        Dollars = USD
    }
}
