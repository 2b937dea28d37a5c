/*
 * Declares HandP as an empty public class with no members.
 */
namespace ZenreVex.DataModel
{
    using ZenreVex.Poker;
    using Common;

    public class HandP
    {
    }
}
