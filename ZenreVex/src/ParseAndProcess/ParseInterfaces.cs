using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    public interface IParseTrigger
    {
        /// <summary>
        /// True when the trigger fired on this call.
        /// </summary>
        bool Check();
    }

    public interface IPlayerSeatReader
    {
        PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize);
    }
}
