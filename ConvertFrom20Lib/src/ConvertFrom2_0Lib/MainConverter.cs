/*
 * Runs each migration step once, in a fixed order, from the current directory. Return values are
 * ignored. Failures inside ConfigConverter are only logged and do not stop the later steps.
 */
using ConvertFrom2_0Lib.Old;
using Common;
using ZenreVex;
using ZenreVex.Config;
using ZenreVex.Model;
using System;
using System.Runtime.CompilerServices;

namespace ConvertFrom2_0Lib
{
	public class MainConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Convert()
		{
			// Entities are written with the program's model: MultiEntity's subtypes, Point and Rect.
			ModelModule.LoadProtoMetadata();
			new FilterGroupsConverter().ConvertFilterGroups();
			FilterConverter.ConvertFilters();
			new PopupConverter().ConvertHudProfiles();
			new PopupConverter().ConvertPopups();
			new TemplatesConverter().ConvertFonts();
			// Config conversion comes before color markers, so the converted color marker config
			// is already saved when markers are matched against ConfigColorMarkers.I.
			this.ConvertConfig();
			new ColorMarkersConverter().ConvertColorMarkers();
			NotesConverter.ConvertAllNotes();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConvertConfig()
		{
			// Bet sizing is the only config here that is read through protobuf; the others use the
			// XML default.
			ConfigConverter.ConvertConfig<Old.ConfigBetSizing, ZenreVex.Config.ConfigBetSizing>("\\Config\\betSizing.cg", new SaveLoadObjectProto());
			ConfigConverter.ConvertConfig<Old.ConfigBoardGroups, ZenreVex.Config.ConfigBoardGroups>("\\Config\\boardGroups.cg", null);
			ConfigConverter.ConvertConfig<Old.ConfigPostflopDiagramGroups, ZenreVex.Config.ConfigPostflopDiagram>("\\Config\\postflopGroups.cg", null);
			ConfigConverter.ConvertConfigColorMarkers();
		}
	}
}
