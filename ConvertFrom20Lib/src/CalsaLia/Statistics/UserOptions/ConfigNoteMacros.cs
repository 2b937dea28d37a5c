/*
 * Serializable container that keeps the note macros beside their macro groups; both lists start
 * null.
 */
using CalsaLia.Statistics.UserOptions.Entities.Macros;
using System;
using System.Collections.Generic;

namespace CalsaLia.Statistics.UserOptions
{
	[Serializable]
	public class ConfigNoteMacros
	{
		public List<NoteMacro> Macros;

		public List<NoteMacroGroup> MacroGroups;
	}
}
