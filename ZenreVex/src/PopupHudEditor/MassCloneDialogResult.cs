/*
 * Holds the options chosen in the mass clone dialog and derives each cloned filter's name from
 * them. Custom filter mode builds the name from an optional prefix, the original name with an
 * optional substring replacement, and an optional suffix. Parameter mode appends descriptions of
 * the positions, stack range and player count to the original name. GetNewFilterName checks
 * CloneByCustomFilter first, so when both flags are true the custom naming wins. It throws when
 * neither flag is set.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

using Range = ZenreVex.Common.Range;
namespace ZenreVex.PopupHudEditor
{
	public class MassCloneDialogResult
	{
		/// <summary>
		/// Selecting every position counts the same as selecting none, so neither adds text to the
		/// name.
		/// </summary>
		private const Positions AllPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP
			| Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

		public bool CloneByParameters;


		#region CloneByParameters
		
		public Positions PlayerPosition;
		public Positions VillainPosition;
		public Range EffStackOnFirstActionRange;
		public bool IsEffStackAmongVpiped;
		public Range PlayersCount;
		public bool IsStacksizeInBB;
		public bool ApplyDisplayConditions;

		#endregion

		#region CloneByCustomFilter

		public bool CloneByCustomFilter;
		public Filter CustomFilter;

		#endregion

		#region CloneByBothParametersAndCustomFilter

		public string Suffix;
		public string Prefix;

		public bool AddPrefix
		{
			// A blank or whitespace-only prefix counts as absent.
			get { return !string.IsNullOrWhiteSpace(Prefix); }
		}

		public bool AddSuffix
		{
			get { return !string.IsNullOrWhiteSpace(Suffix); }
		}

		public string SubstringToReplace;
		public string ReplaceStringValue;
		public bool OverwriteExistingFiltersWithSameName;

		public bool ReplaceString
		{
			// Replacement applies only when both the search text and the replacement are
			// non-blank.
			get { return !string.IsNullOrWhiteSpace(SubstringToReplace) && !string.IsNullOrWhiteSpace(ReplaceStringValue); }
		}

		#endregion

		public string GetNewFilterName(string name)
		{
			if (CloneByCustomFilter)
			{
				if (AddPrefix || AddSuffix || ReplaceString)
				{
					// A null argument formats as empty. With Prefix "X ", name "BB open",
					// SubstringToReplace "open", ReplaceStringValue "3bet" and a blank Suffix, the
					// result is "X BB 3bet".
					return string.Format("{0}{1}{2}",
						AddPrefix ? Prefix : null,
						ReplaceString ? name.Replace(SubstringToReplace, ReplaceStringValue) : name,
						AddSuffix ? Suffix : null);
				}
				else
				{
					// Reached when custom mode has no naming rule, which is the case the view
					// model's validation reports.
					throw new InvalidOperationException("Trying to get NewNameFunc when MassCloneDialogViewModel has validation errors");
				}
			}
			else if (CloneByParameters)
			{
				string newName = name;

				// For example, with only PlayerPosition and VillainPosition set, the name becomes
				// name + " " + player text + " vs " + villain text.
				string playerPosRep = (PlayerPosition == default(Positions) || PlayerPosition == AllPositions)
					? null
					: " " + PlayerPosition.ToStringRepresentation();

				if (playerPosRep != null)
				{
					newName += playerPosRep;
				}

				string villainPosRep = (VillainPosition == default(Positions) || VillainPosition == AllPositions)
					? null
					: " vs " + VillainPosition.ToStringRepresentation();


				if (villainPosRep != null)
				{
					newName += villainPosRep;
				}

				// The unit is "bb" when IsStacksizeInBB is true and "M" otherwise.
				if (!EffStackOnFirstActionRange.IsZeroToInf)
				{
					newName += ", stack " + EffStackOnFirstActionRange.ToStringRounded()
						+ (IsStacksizeInBB ? "bb" : "M");
				}

				// The player count is left out whenever PlayersCount.IsFrom2To10 holds.
				if (!PlayersCount.IsFrom2To10)
				{
					newName += ", players " + PlayersCount.ToStringRounded();
				}

				return newName;
			}
			else throw new InvalidOperationException(
				string.Format("Mass clone dialog result both {0} and {1} are false",
				"CloneByParameters", "CloneByCustomFilter"));
		}
	}
}
