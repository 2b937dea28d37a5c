/*
 * Writes hands to the handhistory table through a binary PostgreSQL COPY. Each row carries the
 * date, room, game number, cleaned hand text and the import number passed in.
 */
using Common;
using ZenreVex.ParseAndProcess;
using NpgsqlTypes;

// для дебажных целей
#pragma warning disable 168

namespace ZenreVex.Import
{
	public class SaveHandLightServiceCopyIn : global::Common.PgCopyIn<HandLightParseResult>
	{
		private readonly int importNmb;
		static private readonly string tabStr = '\x09'.ToString();

		public SaveHandLightServiceCopyIn(int importNmb)
			: base("COPY handhistory (date_played, room_id, gamenumber, hh, last_import_nmb) FROM STDIN (FORMAT BINARY)")
		{
			this.importNmb = importNmb;
		}
		
		protected override void WriteIntoStream(HandLightParseResult hand, Npgsql.NpgsqlBinaryImporter writer)
		{
			// The write order must match the column list of the COPY command above.
			writer.Write(hand.DatePlayed, NpgsqlDbType.Timestamp);
			writer.Write((short)hand.Room, NpgsqlDbType.Smallint);
			writer.Write(hand.GameNumber, NpgsqlDbType.Bigint);
			// Line endings are normalised to \n, and tabs and NUL characters are removed;
			// PostgreSQL text cannot hold NUL.
			writer.Write(hand.HH.ToString().Replace("\r\n","\n").Remove(tabStr).Remove("\0"), NpgsqlDbType.Text);
			writer.Write(importNmb, NpgsqlDbType.Integer);
		}

	}
}
