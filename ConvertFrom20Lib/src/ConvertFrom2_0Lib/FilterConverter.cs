using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ConvertFrom2_0Lib
{
	public static class FilterConverter
	{
		public static void ConvertFilters()
		{
			RefactoredObjectConverter.ConvertAll<Old.Filter>(Environment.CurrentDirectory + "\\Config\\Filters", ".filter", oldFilter =>
			{
				var filter = ConvertFilter(oldFilter);
				new SaveLoadObjectProto().SaveObject(PathsProvider.GetAbsoluteDir<Filter>() + "\\" + filter.GetFileName(), filter);
			}, false, new SaveLoadObjectProto(Old.ProtobufOldModel.Model));
		}

		public static Filter ConvertFilter(Old.Filter oldFilter)
		{
			var filter = new Filter
			{
				Id = oldFilter.Id,
				Name = oldFilter.Name,
				Description = oldFilter.Description,
				IsBase = oldFilter.IsBase,
				Streets = oldFilter.Streets,
				GroupsIds = oldFilter.GroupsIds,
				HandOptions = oldFilter.HandOptions,
				BoardGroupsIds = oldFilter.BoardGroupsIds,
				BuildSecondDiagram = oldFilter.BuildSecondDiagram,
				IsStreetsOR = oldFilter.IsStreetsOR
			};
			if (oldFilter.HandStregth != null)
				filter.HandStregth = oldFilter.HandStregth;
			return filter;
		}

		public static ZenreVex.Common.Range ConvertRange(Old.Range oldRange)
		{
			return oldRange == null ? null : new ZenreVex.Common.Range(oldRange.Left, oldRange.Right);
		}
	}
}
