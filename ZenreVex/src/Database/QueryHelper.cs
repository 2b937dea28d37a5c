/*
 * Builds a PostgreSQL query that selects hh_id, room_id and hh for the given ids. The rows come
 * back in the same order as the input ids.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZenreVex.Database
{
    public class QueryHelper
    {
        /// <summary>
        /// Hand_id, room_id, hh
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetHandsQueryString(IEnumerable<int> handIds)
        {
            StringBuilder sbHandIds = new StringBuilder();
            foreach (int handID in handIds)
            {
                sbHandIds.Append(handID);
                sbHandIds.Append(",");
            }
            // This drops the trailing comma. With an empty sequence, Length is 0, so Remove(-1, 1)
            // throws ArgumentOutOfRangeException.
            sbHandIds.Remove(sbHandIds.Length - 1, 1);

            StringBuilder sbSql
                = new StringBuilder("select hh_id, room_id,hh from handhistory WHERE hh_id IN (");
            sbSql.Append(sbHandIds);
            // Sorts by where each id appears in the comma-wrapped list. For ids 7,3 the list is
            // ',7,3,', so ',7,' is found at 1 and ',3,' at 3, and 7 sorts first. The surrounding
            // commas stop id 3 from matching inside 13.
            sbSql.Append(") ORDER BY POSITION(',' || hh_id::text || ',' in ',");
            sbSql.Append(sbHandIds);
            sbSql.Append(",')");
            return sbSql.ToString();
        }
    }
}
