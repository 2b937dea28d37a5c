/*
 * Migrates old filter groups, stored as ".fgroup" protobuf files under Config\FilterGroups, into
 * the new model. Each group is read with the old protobuf model and copied field by field into a
 * new FilterGroup. It is then written with the default proto serializer. The output goes under the
 * new type's relative directory, using the group's own file name.
 */
using ConvertFrom2_0Lib.Old;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.Runtime.CompilerServices;

namespace ConvertFrom2_0Lib
{
	public class FilterGroupsConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConvertFilterGroups()
		{
			// Old files are read with ProtobufOldModel.Model because they keep the old layout.
			RefactoredObjectConverter.ConvertAll<Old.FilterGroup>(Environment.CurrentDirectory + "\\Config\\FilterGroups", ".fgroup", new Action<Old.FilterGroup>(this.SaveConvertedGroup), false, new SaveLoadObjectProto(ProtobufOldModel.Model));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ZenreVex.Model.FilterGroup ConvertFilterGroup(Old.FilterGroup oldGroup)
		{
			return new ZenreVex.Model.FilterGroup
			{
				Abbreviation = oldGroup.Abbreviation,
				Color = oldGroup.Color,
				Description = oldGroup.Description,
				FilterId = oldGroup.FilterId,
				Id = oldGroup.Id,
				IsBase = oldGroup.IsBase,
				IsWeak = oldGroup.IsWeak,
				Name = oldGroup.Name
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveConvertedGroup(Old.FilterGroup oldGroup)
		{
			ZenreVex.Model.FilterGroup newGroup = this.ConvertFilterGroup(oldGroup);
			// Writing uses the parameterless serializer, which relies on the metadata that
			// MainConverter loads before this runs.
			new SaveLoadObjectProto().SaveObject<ZenreVex.Model.FilterGroup>(Environment.CurrentDirectory + PathsProvider.GetRelativeDir<ZenreVex.Model.FilterGroup>() + "\\" + newGroup.GetFileName(null), newGroup);
		}
	}
}
