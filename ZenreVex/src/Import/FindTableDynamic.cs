/*
 * Maps game numbers to table window handles as dynamic hand data arrives, and answers table
 * lookups for hands from that map. When the game number is unknown, it falls back to a
 * FindTableHelper search. Both paths lock the map itself, so recording and lookup never
 * interleave.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public class FindTableDynamic : IFindTable
    {
        #region Variables

        /// <summary>
        /// Stores game number and table handle.
        /// </summary>
        private readonly ExpirableDictionary<long, IntPtr> handles = new ExpirableDictionary<long, IntPtr>();

        #endregion

        #region Public methods

        /// <summary>
        /// Event that raised after a dynamic sequence found
        /// </summary>
        public void OnDynamicMessagesSequenceProcessed(DynamicHandData msg)
        {
            lock (handles)
            {
                // Messages from FullTiltCaption or PacificCaption sources are not recorded, so
                // lookups for their game numbers rely on the fallback search.
                if (msg.SideSoftware != SideSoftware.FullTiltCaption)
                {
                    if (msg.SideSoftware != SideSoftware.PacificCaption)
                    {
                        handles.Add(msg.GameNumber, msg.TableHwnd);
                    }
                }
            }
        }

        public IntPtr FindTable(Hand hand)
        {
            lock (handles)
            {
                return handles.TryGetValue(hand.GameNumber, out var handle) == true ? handle : new FindTableHelper().FindTable(hand);
            }
        }

        #endregion
    }
}
