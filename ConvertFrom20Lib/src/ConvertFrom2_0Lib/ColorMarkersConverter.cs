/*
 * Migrates old player color markers, stored as ".cm" XML files under the ColorMarkers folder, into
 * new model objects saved as JSON. ConvertColorMarkers prepares the target directory and then
 * passes each loaded old marker to SaveConvertedMarker. That method matches the marker's color
 * against the shared ConfigColorMarkers.I list. On a match it reuses the listed entry; otherwise
 * it appends the new color and saves the config. The list therefore grows as files are processed.
 */
using ConvertFrom2_0Lib.Old;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ConvertFrom2_0Lib
{
	public class ColorMarkersConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConvertColorMarkers()
		{
			// Creates the directory that PathsProvider reports for the new marker type before any
			// marker is converted.
			DirectoryHelper.CreateIfNotExists(PathsProvider.GetAbsoluteDir<ZenreVex.Model.PlayerColorMarker>());
			RefactoredObjectConverter.ConvertAll<Old.PlayerColorMarker>(Environment.CurrentDirectory + "\\ColorMarkers", ".cm", new Action<Old.PlayerColorMarker>(this.SaveConvertedMarker), false, new SaveLoadObjectXML());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ZenreVex.Model.PlayerColorMarker ConvertPlayerColorMarker(Old.PlayerColorMarker oldMarker)
		{
			return new ZenreVex.Model.PlayerColorMarker
			{
				Player = new NicknameRoom
				{
					Nickname = oldMarker.Player.Nickname,
					Room = oldMarker.Player.Room
				},
				ColorMarker = this.ConvertColorMarker(oldMarker.ColorMarker)
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ZenreVex.Model.ColorMarker ConvertColorMarker(Old.ColorMarker oldMarker)
		{
			return new ZenreVex.Model.ColorMarker
			{
				Color = oldMarker.Color,
				Description = oldMarker.Description,
				Id = oldMarker.Id,
				IsReg = oldMarker.IsReg
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConvertColorMarkersConfig()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveConvertedMarker(Old.PlayerColorMarker oldMarker)
		{
			ZenreVex.Model.PlayerColorMarker newMarker = this.ConvertPlayerColorMarker(oldMarker);
			// A listed color matches on an equal Id, or on the same Color and IsReg together. For
			// example, an old marker with an unknown Id but the same color and IsReg still reuses
			// the listed Id and Description.
			ZenreVex.Model.ColorMarker colorMarker = ZenreVex.Config.ConfigColorMarkers.I.ColorMarkers.FirstOrDefault((ZenreVex.Model.ColorMarker x) => x.Id.Equals(oldMarker.ColorMarker.Id) || (x.Color == oldMarker.ColorMarker.Color && x.IsReg == oldMarker.ColorMarker.IsReg));
			if (colorMarker != null)
			{
				newMarker.ColorMarker.Id = colorMarker.Id;
				newMarker.ColorMarker.Color = colorMarker.Color;
				newMarker.ColorMarker.IsReg = colorMarker.IsReg;
				newMarker.ColorMarker.Description = colorMarker.Description;
			}
			else
			{
				// The config is saved after each addition, so a later file with the same color in
				// this run matches the new entry instead of adding it again.
				ZenreVex.Config.ConfigColorMarkers.I.ColorMarkers.Add(newMarker.ColorMarker);
				ZenreVex.Config.ConfigColorMarkers.I.Save();
			}
			// The file path is derived from the player's nickname and room.
			new SaveLoadObjectJson().SaveObject<ZenreVex.Model.PlayerColorMarker>(ZenreVex.Database.ColorMarkersProvider.GetPath(newMarker.Player), newMarker);
		}
	}
}
