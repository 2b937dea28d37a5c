/*
 * Serves hands by their database id to IHandsProvider users; as a KeyValueCache of int to Hand it
 * gets items from LoadItem, which reads them through HandsFromDatabaseProvider, and GetHand calls
 * LoadItem directly.
 */
#region Using Directives
using System;


using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
#endregion

namespace ZenreVex.Database
{
	/// <summary>
	/// Кэш для рук, загружаемых из базы данных.
	/// </summary>
	public class HandsCache : global::Common.KeyValueCache<Int32, ZenreVex.ParseAndProcess.Hand>, IHandsProvider
	{
        public Hand GetHand(int idInDatase)
        {
            return LoadItem(idInDatase);
        }

        public override Hand LoadItem(int idInDatabase) => HandsFromDatabaseProvider.GetHand(idInDatabase);
    }
}
