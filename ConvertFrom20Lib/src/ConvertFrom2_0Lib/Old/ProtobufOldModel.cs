using ProtoBuf.Meta;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>Reads the 2.0 protobuf files: the members come from the attributes, the subtypes are declared here.</summary>
	public static class ProtobufOldModel
	{
		public static readonly RuntimeTypeModel Model = Create();

		private static RuntimeTypeModel Create()
		{
			var model = RuntimeTypeModel.Create();
			model.Add(typeof(StatPageItem), true)
				.AddSubType(100, typeof(Popup))
				.AddSubType(101, typeof(StatPageItemContainer<Popup>))
				.AddSubType(102, typeof(StatPageItemContainer<Table>))
				.AddSubType(103, typeof(StatPageItemContainer<PreflopDiagramOptions>))
				.AddSubType(104, typeof(StatPageItemContainer<NotesContainer>))
				.AddSubType(105, typeof(StatPageItemContainer<HandListOptions>));
			model.Add(typeof(TableCellContent), true)
				.AddSubType(100, typeof(NotesIcon))
				.AddSubType(101, typeof(PostflopDiagramCell))
				.AddSubType(102, typeof(FilterCell))
				.AddSubType(103, typeof(TextCellContent));
			return model;
		}
	}
}
