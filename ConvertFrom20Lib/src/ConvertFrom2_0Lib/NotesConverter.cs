/*
 * Moves note files with the ".h2nnote" extension, found anywhere under the Notes folder, into the
 * notes store. Each file is loaded as PlayerNotes from XML, passed to
 * PlayerNotesSaveLoad.SaveNotes and then deleted. If the Notes folder does not exist, nothing
 * happens.
 */
using ConvertFrom2_0Lib.Old;
using Common;
using ZenreVex;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ConvertFrom2_0Lib
{
	public class NotesConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ConvertAllNotes()
		{
			string notesDirPath = Environment.CurrentDirectory + "\\Notes";
			if (Directory.Exists(notesDirPath))
			{
				string[] array = Directory.GetFiles(notesDirPath, "*.h2nnote", SearchOption.AllDirectories);
				for (int i = 0; i < array.Length; i++)
				{
					string fileName = array[i];
					ZenreVex.DataModel.PlayerNotes playerNotes = new SaveLoadObjectXML().TryLoadObject<ZenreVex.DataModel.PlayerNotes>(fileName);
					// A file that fails to load is kept, so its notes can be read again later.
					if (playerNotes != null)
					{
						new PlayerNotesSaveLoad().SaveNotes(playerNotes);
						// The note file is deleted only after SaveNotes returns.
						File.Delete(fileName);
					}
				}
			}
		}
	}
}
