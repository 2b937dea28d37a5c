/*
 * Returns one cached hero-name provider per poker room, building it on the first request for that
 * room and handing the same instance back on every later request. PokerStars gets
 * HeroNameProviderPS, and every other room gets a HeroNameProviderByHh built for that room. A lock
 * on the cache dictionary covers both the lookup and the insert.
 */
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.Hud
{
    /// <summary>Factory for creation heronames providers</summary>
    public class HeronameProviderFactory
    {
        /// <summary>
        /// Holds the single provider for each room for the life of the process; it is only read or
        /// written while its own monitor is held.
        /// </summary>
        private static readonly Dictionary<Rooms, IHeronameProvider> dictInstance = new Dictionary<Rooms, IHeronameProvider>();

        /// <summary>Get heroname provider for specified room</summary>
        public static IHeronameProvider GetHeronameProvider(Rooms room)
        {
            var lockWasTaken = false;

            try
            {
                // The ref flag is set only once the monitor is really acquired, so the finally
                // block never releases a lock it does not own.
                System.Threading.Monitor.Enter(dictInstance, ref lockWasTaken);

                IHeronameProvider heroNameProvider;
                // Because the check and the Add happen under the same lock, two threads asking for
                // a new room at once cannot both insert, so Add never sees a duplicate key.
                if (!dictInstance.TryGetValue(room, out heroNameProvider))
                {
                    if (room == Rooms.PokerStars)
                        heroNameProvider = new HeroNameProviderPS();
                    else
                        heroNameProvider = new HeroNameProviderByHh(room);

                    dictInstance.Add(room, heroNameProvider);
                }

                return heroNameProvider;
            }
            finally
            {
                if (lockWasTaken)
                    System.Threading.Monitor.Exit(dictInstance);
            }
        }
    }
}
