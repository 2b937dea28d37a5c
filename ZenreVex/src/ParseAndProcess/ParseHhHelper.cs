/*
 * Builds light per-player statistics from a list of parsed actions, and reads one action word from
 * a stroke reader. GetPlayerLightParseData walks the actions in order. The first action of each
 * nickname creates that player's entry. A raised flag is shared across the walk, so every entry
 * built after the first raise records no limp chance. ReadActionTypeByChars moves the reader past
 * the word it recognises.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	public class ParseHhHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<PlayerLightParseData> GetPlayerLightParseData(List<ActionParsedData> actions)
		{
			// Keyed by nickname, so later folds, calls and checks by a player who already has an
			// entry are ignored; only a later raise changes it, by setting DidPfr.
			var dict = new Dictionary<string, PlayerLightParseData>();
			// Example: A calls, B raises, C folds. A gets a limp and a limp chance. B gets a limp
			// chance and PFR, because the flag is still false when B's entry is built. C gets no
			// limp chance.
			var wasRaised = false;

			foreach (var action in actions)
				if (action.Type != null)
					switch (action.Type.Value)
					{
						case ActionTypes.Fold:
							if (!dict.ContainsKey(action.Nickname))
								dict.Add(action.Nickname, new PlayerLightParseData
								{
									Nickname = action.Nickname,
									HadVpipOpp = true,
									HadLimpOpp = !wasRaised
								});
							break;

						case ActionTypes.Call:
							if (!dict.ContainsKey(action.Nickname))
								dict.Add(action.Nickname, new PlayerLightParseData
								{
									Nickname = action.Nickname,
									HadVpipOpp = true,
									DidVpip = true,
									HadLimpOpp = !wasRaised,
									DidLimp = !wasRaised
								});
							break;

						case ActionTypes.Raise:
							// Set after the entry is built, so the first raiser had the chance to
							// limp and later raisers did not.
							if (!dict.ContainsKey(action.Nickname))
								dict.Add(action.Nickname, new PlayerLightParseData
								{
									Nickname = action.Nickname,
									HadVpipOpp = true,
									DidVpip = true,
									DidPfr = true,
									HadLimpOpp = !wasRaised
								});
							else
								dict[action.Nickname].DidPfr = true;
							wasRaised = true;
							break;

						case ActionTypes.Check:
							if (!dict.ContainsKey(action.Nickname))
							{
								// Compared by reference with the list's final action. A
								// first-action check that closes the list sets only HadVpipOpp. An
								// earlier check sets VPIP, limp and limp chance.
								var isLimp = action == actions.Last();
								dict.Add(action.Nickname, new PlayerLightParseData
								{
									Nickname = action.Nickname,
									HadVpipOpp = true,
									DidVpip = !isLimp,
									DidLimp = !isLimp,
									HadLimpOpp = !isLimp
								});
							}
							break;
					}
				else if (action.IsAllin != null)
					if (action.IsAllin.Value && !dict.ContainsKey(action.Nickname))
						dict.Add(action.Nickname, new PlayerLightParseData
						{
							Nickname = action.Nickname,
							HadVpipOpp = true,
							DidVpip = true
						});

			return dict.Values.ToList();
		}

		/// <summary>
		/// Reads the action from its first letter and skips the word plus its trailing space; "call"
		/// and "check" are told apart by their start, so other "c" words (cashed out) are no action.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ActionTypes? ReadActionTypeByChars(StringReader reader)
		{
			// Fold, raise and bet are recognised from one letter, so any word starting with f, r
			// or b at the reader position is read as that action.
			if (reader.Current == 'f')
			{
				reader.Skip(5);
				return ActionTypes.Fold;
			}

			if (reader.Current == 'r')
			{
				reader.Skip(6);
				return ActionTypes.Raise;
			}

			if (reader.Next("call"))
			{
				reader.Skip(5);
				return ActionTypes.Call;
			}

			if (reader.Next("check"))
			{
				reader.Skip(6);
				return ActionTypes.Check;
			}

			if (reader.Current == 'b')
			{
				reader.Skip(4);
				return ActionTypes.Bet;
			}

			return null;
		}
	}
}
