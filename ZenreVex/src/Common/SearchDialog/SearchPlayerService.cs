/*
 * Opens the generic search dialog over every player in the players repository and returns the
 * chosen player's nickname and room, or null when the dialog yields no item.
 */
using Common;
using ZenreVex.Database;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Windows;

namespace ZenreVex.Common.SearchDialog
{
	public class SearchPlayerService
	{
		public static NicknameRoom? ShowSearchPlayerDialog()
		{
			var items = Workflow.Get<PlayersRepository>().GetAllPlayers().Select(x => new SearchPlayerObject() { Nickname = x.Player.Nickname, Room = x.Player.Room });

            // The title is built from localized strings, as "{Search} {player}...", and the
            // callback sets minimum and maximum size limits on the object it receives.
            var res = SearchDialogService<SearchPlayerObject>.ShowSearchDialog(String.Format("{0} {1}...", Properties.Common.Search, Properties.Poker.Player.ToLower()), items, x =>
			{
				x.MaxHeight = 700;
				x.MinHeight = 300;
				x.MinWidth = 350;
            });

			if (res != null)
				return res.ToNicknameRoom();

			return null;
		}

        /// <summary>
        /// Adapter that makes a player searchable by nickname alone; the room only appears through
        /// ToString, as "Nickname (room abbreviation)".
        /// </summary>
        private class SearchPlayerObject : ISearchableItem
        {
            public string Nickname;
            public ZenreVex.Poker.Rooms Room;

			public NicknameRoom ToNicknameRoom()
			{
				NicknameRoom res = new NicknameRoom();
				res.Nickname = Nickname;
				res.Room = Room;

				return res;
			}

            public string SearchableText
            {
                get
                {
                    return Nickname;
                }
            }

            /// <summary>
            /// Plain backing fields with no change notification for the hit flag and the search
            /// priority.
            /// </summary>
            bool showHitResults;
            public bool HitsSearchCriteria
            {
                get
                {
                    return showHitResults;
                }
                set
                {
                    this.showHitResults = value;
                }
            }

            int searchPriority;
            public int SearchPriority
            {
                get
                {
                    return searchPriority;
                }
                set
                {
                    this.searchPriority = value;
                }
            }

            public override string ToString()
            {
                return $"{Nickname} ({Room.ToAbbreviation()})";
            }
        }
    }
}
