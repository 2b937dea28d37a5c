/*
 * Keeps, per table window handle, the auto-imported hands in which the hero took part, so callers
 * can fetch a table's recent hands or test whether it has any. The constructor subscribes to
 * HandAutoImported. Each event fills in a missing window handle through the IFindTable obtained
 * lazily from Workflow, then files the hand under that handle. One lock guards the dictionary for
 * both the event handler and the two query methods.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public class HandsOnTableProvider : IHandsOnTableProvider
    {
        #region Variables

        private readonly Dictionary<IntPtr, List<Hand>> lastHandsOnTable = new Dictionary<IntPtr, List<Hand>>();

        private readonly object lastHandsOnTableSync = new object();

        private IFindTable findTable;

        #endregion

        #region Properties

        /// <summary>
        /// Table finder.
        /// </summary>
        private IFindTable FindTable => findTable ?? (findTable = Workflow.Get<IFindTable>());

        #endregion

        public HandsOnTableProvider()
        {
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnLastHand, true);
        }

        #region Private methods

        /// <summary>
        /// Last hands on table.
        /// </summary>
        private void OnLastHand(Hand hand)
        {
            // not interested
            if (hand.HasHero == false)
            {
                return;
            }

            lock (lastHandsOnTableSync)
            {
                // Hands that arrive while AutoImportWorker is not started are dropped.
                if (AutoImportWorker.IsStarted)
                {
                    // we should find hwnd first
                    if (hand.TableHwnd == IntPtr.Zero)
                    {
                        hand.TableHwnd = FindTable.FindTable(hand);
                    }

                    // A hand whose table can't be located keeps IntPtr.Zero and is dropped, rather
                    // than being filed under a Zero key.
                    if (hand.TableHwnd != IntPtr.Zero)
                    {
                        lastHandsOnTable.AddOrInsertToList(hand.TableHwnd, 0, hand);
                    }
                }
            }
        }

        #endregion

        #region IHandsOnTableProvider methods

        public List<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
        {
            lock (lastHandsOnTableSync)
            {
                return lastHandsOnTable.GetValue(tableHwnd);    // will return null if not found
            }
        }

        public bool HasHandsOnTable(IntPtr tableHwnd)
        {
            lock (lastHandsOnTableSync)
            {
                return lastHandsOnTable.ContainsKey(tableHwnd);
            }
        }

        #endregion
    }
}
