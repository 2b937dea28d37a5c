/*
 * Stores the hand view's display settings, mostly colour strings, flags and font sizes, as a
 * lazily loaded singleton persisted through protobuf member numbers. Two lookups map a seat
 * position or a card suit to its configured colour and throw for any other value. One derived
 * property works out where the group label sits relative to the board cards.
 */
using System;
using Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [ConfigAttribute()]
    [ViewModelAttribute(typeof(ConfigHandViewViewModel))]
    public class ConfigHandView : SingleFileObject<ConfigHandView>
    {
        private static ConfigHandView instance;

        /// <summary>
        /// Colours are kept as "#AARRGGBB" strings, and the initializers give a newly constructed
        /// object its starting values.
        /// </summary>
        [ProtoMember(1)]
        public string BackgroundColor = "#FF141414";

        [ProtoMember(2)]
        public string SeparatorColor = "#4C535353";

        [ProtoMember(3)]
        public string UtgColor = "#FFDADADA";

        [ProtoMember(4)]
        public string Utg1Color = "#FFDADADA";

        [ProtoMember(5)]
        public string Utg2Color = "#FFDADADA";

        [ProtoMember(6)]
        public string MpColor = "#FFDADADA";

        [ProtoMember(7)]
        public string Mp1Color = "#FFDADADA";

        [ProtoMember(8)]
        public string Mp2Color = "#FFDADADA";

        [ProtoMember(9)]
        public string COColor = "#FFC3E8B3";

        [ProtoMember(10)]
        public string BtnColor = "#FF015BB8";

        [ProtoMember(11)]
        public string SBColor = "#FFEF7545";

        [ProtoMember(12)]
        public string BBColor = "#FF50C27F";

        [ProtoMember(13)]
        public string HeartsColor = "#FFE03A3E";

        [ProtoMember(14)]
        public string DiamondsColor = "#FFE03A3E";

        [ProtoMember(15)]
        public string SpadesColor = "#FFFFFFFF";

        [ProtoMember(16)]
        public string ClubsColor = "#FFFFFFFF";

        [ProtoMember(17)]
        public string PotColor = "#FF7A7A3A";

        [ProtoMember(18)]
        public string InfoColor = "#FFFFFFFF";

        [ProtoMember(19)]
        public string GroupColor = "#FFDADADA";

        [ProtoMember(20)]
        public string ActionSeparator = "/";

        [ProtoMember(21)]
        public bool AmountInDollars;

        /// <summary>
        /// IsRequired makes protobuf-net write this flag even when it is false, and the other
        /// members marked IsRequired behave the same way.
        /// </summary>
        [ProtoMember(22, IsRequired = true)]
        public bool AmountInBB;

        [ProtoMember(23)]
        public bool ToNotShowAmount = false;

        [ProtoMember(24)]
        public bool IsSpaceInAction = true;

        [ProtoMember(25)]
        public double ActionFontSize;

        [ProtoMember(26)]
        public double PotFontSize;

        [ProtoMember(27)]
        public double GroupFontSize;

        [ProtoMember(28)]
        public double InfoFontSize;

        [ProtoMember(29, IsRequired = true)]
        public bool IsAllActionInOneRow = false;

        [ProtoMember(30)]
        public bool IsOneActionRoundInOneRow;

        [ProtoMember(31)]
        public bool IsEveryActionInOneRow = false;

        [ProtoMember(32)]
        public bool IsPotUnderBoardCards = false;

        [ProtoMember(33)]
        public bool IsPotInScopes = false;

        [ProtoMember(34)]
        public bool IsGroupAboveBoardCards = false;

        [ProtoMember(35, IsRequired = true)]
        public bool IsHerosActionBold;

        [ProtoMember(36)]
        public double HerosActionFontSize;

        [ProtoMember(37)]
        public bool IsPotAboveBoardCards = false;

        [ProtoMember(38)]
        public bool IsGroupUnderBoardCards = false;

        [ProtoMember(39)]
        public string CardsAbbreviationForeground = "#FF352B2E";

        [ProtoMember(40)]
        public bool ShowBlindsLevelBeforeCards;

        [ProtoMember(41, IsRequired = true)]
        public bool ShowAnte;

        [ProtoMember(42, IsRequired = true)]
        public bool AutoReplay;

        /// <summary>
        /// Member numbers 1 to 43 form the stored layout, so renumbering or reusing a number would
        /// read existing saved data into the wrong field.
        /// </summary>
        [ProtoMember(43)]
        public double CardsWidth;

        // эти настройки нельзя задавать
        public double CardLeftMargin;
        /// <summary>
        /// Like CardLeftMargin, these margins and this width have no ProtoMember, so they are
        /// neither written nor read back with the settings.
        /// </summary>
        public double ActionLeftMargin;
        public double PreflopActionMinWidth;
        public double PotLeftMargin;

        public static ConfigHandView I
        {
            get
            {
                // The first access builds a new object and calls Load on it, and later accesses
                // return that same cached instance.
                return instance ?? (instance = new ConfigHandView().Load());
            }
        }

        public bool IsGroupToTheLeftOfCards
        {
            get
            {
                // The label counts as left of the cards only when neither placement flag is set,
                // so IsGroupAboveBoardCards true with IsGroupUnderBoardCards false returns false.
                return !IsGroupAboveBoardCards && !IsGroupUnderBoardCards;
            }
        }

        /// <summary>
        /// Возвращает цвет действия для данной позиции
        /// </summary>
        public string GetActionForeground(Positions position)
        {
            // Each of the ten seat positions reads its own colour field, so changing one seat's
            // colour leaves the others as they are, and any position outside these cases throws
            // ArgumentOutOfRangeException.
            switch (position)
            {
                case Positions.SB : return SBColor;
                case Positions.BB : return BBColor;
                case Positions.BTN : return BtnColor;
                case Positions.CO : return COColor;
                case Positions.MP2 : return Mp2Color;
                case Positions.MP1 : return Mp1Color;
                case Positions.MP : return MpColor;
                case Positions.UTG : return UtgColor;
                case Positions.UTG1 : return Utg1Color;
                case Positions.UTG2 : return Utg2Color;
                default: throw new ArgumentOutOfRangeException(nameof(position));
            }
        }

        /// <summary>
        /// Возвращает цвет борды для данной масти
        /// </summary>
        public string GetCardBackground(Suits suit)
        {
            // Spades and clubs start with one shared colour and hearts and diamonds with another,
            // but each suit reads its own field, and a value matching none of the four throws.
            if (suit == Suits.Spades)
                return SpadesColor;
            if (suit == Suits.Clubs)
                return ClubsColor;
            if (suit == Suits.Hearts)
                return HeartsColor;
            if (suit == Suits.Diamonds)
                return DiamondsColor;

            throw new ArgumentOutOfRangeException(nameof(suit));
        }
    }
}
