/*
 * Fluent helper that fills the Filter field with per-street action rows and hand-detail options,
 * and returns itself for chaining. Filter must be set before any call.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.Model
{
	public class FilterBuilder
	{
		public Filter Filter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder WithPreflopActions(params ActionInFilter[] actions)
		{
			return WithActions(Streets.Preflop, actions);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder WithActions(Streets street, params ActionInFilter[] actions)
		{
			// Replaces any existing options for the street, so calling this twice for one street
			// keeps only the second set of actions.
			Filter.Streets.Remove(x => x.Street == street);			

			Filter.Streets.Add(new StreetFilterOptions()
			{
				Street = street,
				ActionRows = new List<ActionRow>() {
					new ActionRow() {
						Actions = actions.ToList(),
					}
				}
			});			
			return this;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder OrActions(Streets street, params ActionInFilter[] actions)
		{
			// Adds an alternative action row. First throws if WithActions has not yet created this
			// street.
			Filter.Streets.First(x => x.Street == street).ActionRows.Add(new ActionRow() 
			{ 
				Actions = actions.ToList(),
			});
			return this;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterBuilder WithHandDetails(params object[] options)
		{
			// Options come as pairs of a parameter and a value, e.g. (p1, 3, p2, 1.5) adds two
			// entries; an odd count makes options[i + 1] run out of range.
			for (int i = 0; i < options.Length; i += 2)
			{
				Filter.HandOptions.Add(options[i].Cast<HandOptionParameters>(), System.Convert.ToDouble(options[i + 1]));
			}

			return this;
		}
	}
}
