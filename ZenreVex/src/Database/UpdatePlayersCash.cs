/*
 * Collects added players and turns them into one SQL UPDATE that overwrites their stored counters,
 * matching rows by room id and nickname. Players are also passed to the base class, but the query
 * is built from this class's own set, and that set is emptied after each Execute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.DataModel;
 using static System.Runtime.CompilerServices.MethodImplOptions;

namespace ZenreVex.Database
{
	public class UpdatePlayersCash : InsertPlayersCash
	{
		readonly HashSet<Player> _updatePlayers = new HashSet<Player>();

		[MethodImpl(NoInlining)]
		public override void Add(Player player)
		{
			base.Add(player);

			if (_updatePlayers.Contains(player))
				return;

			_updatePlayers.Add(player);
		}

		[MethodImpl(NoInlining)]
		public override void GetBulkStr(Player player) {}

		[MethodImpl(NoInlining)]
		public override void Execute()
		{
			// When no players are tracked, the base execution is skipped entirely.
			if (_updatePlayers.Count > 0)
				base.Execute();

			_updatePlayers.Clear();
		}

		[MethodImpl(NoInlining)]
		public override string GetQuery()
		{
			var sb = new StringBuilder();
			sb.Append(@"
UPDATE players SET
vpip_cases =insvalues.vpip_cases,
pfr_cases = insvalues.pfr_cases,
vpip_opps = insvalues.vpip_opps,
limp_cases = insvalues.limp_cases,
limp_opps = insvalues.limp_opps,
hands = insvalues.hands
FROM( VALUES
");
			var rowWritten = false;
			foreach (var player in _updatePlayers)
			{
				// Rows are separated by commas, so only rows after the first get one in front; two
				// players give "\n(...),\n(...)".
				if (rowWritten)
					sb.Append(",\n(");
				else
				{
					sb.Append("\n(");
					rowWritten = true;
				}

				sb.Append((int)player.Room);
				sb.Append(",'");
				// The nickname is the only text value and goes through ReplacePgChars; the other
				// values are integers and are written as they are.
				sb.Append(PgDatabaseHelper.ReplacePgChars(player.Nickname));
				sb.Append("',");
				sb.Append(player.BaseStats.VpipCases);
				sb.Append(",");
				sb.Append(player.BaseStats.PfrCases);
				sb.Append(",");
				sb.Append(player.BaseStats.VpipOpps);
				sb.Append(",");
				sb.Append(player.BaseStats.LimpCases);
				sb.Append(",");
				sb.Append(player.BaseStats.LimpOpps);
				sb.Append(",");
				sb.Append(player.BaseStats.Hands);
				sb.Append(")");
			}

			// The order of the alias columns must match the order in which values are appended to
			// each row.
			sb.Append(@") as insvalues (room_id, nickname, vpip_cases, pfr_cases, vpip_opps,limp_cases, limp_opps, hands)
WHERE 
players.room_id = insvalues.room_id AND players.nickname = insvalues.nickname");
			return sb.ToString();
		}

		
	}
}
