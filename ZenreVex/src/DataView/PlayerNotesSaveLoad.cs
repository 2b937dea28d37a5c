/*
 * Stores one file per player through SaveLoadObjectProto, in PathsProvider's directory and
 * extension for PlayerNotes. The file is named from the nickname and the room abbreviation.
 * LoadItem and SaveNotes both derive the location through GetPath, so a record saved for a player
 * is read back from the same file.
 */
using System.IO;
using System.Windows;

using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class PlayerNotesSaveLoad: IItemLoader<NicknameRoom, PlayerNotes>
    {
	    private object _syncObject = new object();

        #region IItemLoader<NicknameRoom,PlayerNotes> Members

        public PlayerNotes LoadItem(NicknameRoom player)
        {
            string path = GetPath(player);
            return new SaveLoadObjectProto().TryLoadObject<PlayerNotes>(path);
        }

        #endregion

		#region Save/Load

	    public void SaveNotes(PlayerNotes notes)
	    {
		    lock (_syncObject)
		    {
				// An empty record deletes any existing file instead of writing one, so a player
				// whose notes were all removed leaves nothing on disk.
				if (notes.IsEmpty())
				{
					FileHelper.RemoveIfExists(GetPath(notes.Player));
					return;
				}

				new SaveLoadObjectProto().SaveObject(GetPath(notes.Player), notes);
			}
		}

		#endregion

		#region Path

	    public string GetPath(NicknameRoom player)
	    {
			return Path.Combine(PathsProvider.GetAbsoluteDir<PlayerNotes>(), GetFileName(player) + PathsProvider.GetExtension<PlayerNotes>());
		}

	    public string GetFileName(NicknameRoom player)
	    {
		    // The comma separates nickname from room abbreviation. Restricted characters are
		    // replaced because nicknames such as maybe?Tilt? contain '?', which Windows does not
		    // allow in file names.
		    return FileHelper.ReplaceRestrictedCharsInFileName(player.Nickname + "," + player.Room.ToAbbreviation());
	    }

	    #endregion
    }
}
