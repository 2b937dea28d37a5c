using ProtoBuf;

namespace ZenreVex.Common
{
	/// <summary>
	/// An entity stored one per file (filter, badge, profile...): id, name and pack data.
	/// </summary>
	[ProtoContract]
	public class MultiEntity
	{
		[ProtoMember(1)]
		public int Id { get; set; }

		[ProtoMember(2)]
		public string Name { get; set; }

		[ProtoMember(3)]
		public string Description { get; set; }

		[ProtoMember(4)]
		public bool IsBase { get; set; }

		[ProtoMember(5)]
		public bool IsLocked { get; set; }

		[ProtoMember(6)]
		public bool IsHiddenInEditor { get; set; }

		[ProtoMember(7)]
		public string PackId { get; set; }

		[ProtoMember(8)]
		public string PackName { get; set; }

		[ProtoMember(9)]
		public bool ShouldBeRemovedIfNotPurchased { get; set; }

		/// <summary>
		/// The folder the entity's file is in; set when it is loaded or moved, not saved.
		/// </summary>
		public string PathDirectory { get; set; }
	}
}
