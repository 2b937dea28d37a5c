/*
 * Serializable macro group record: a display name keyed by a Guid.
 */
using System;

namespace CalsaLia.Statistics.UserOptions.Entities.Macros
{
	[Serializable]
	public class NoteMacroGroup
	{
		public Guid Id;

		public string Name;
	}
}
