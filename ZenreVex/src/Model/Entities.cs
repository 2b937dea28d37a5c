using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>A profile that carries a popup (HUD or popup profile).</summary>
    public interface IHasPopup
    {
        Popup Popup { get; }
    }

    [ProtoContract]
    public class PopupProfile : MultiEntity, IHasPopup
    {
        /// <summary>A new profile starts with an empty popup, so it can be cloned before it is edited.</summary>
        [ProtoMember(1)]
        public Popup Popup = new Popup();

        Popup IHasPopup.Popup => Popup;

        public PopupProfile()
        {
        }

        public PopupProfile(Popup popup)
        {
            Popup = popup;
        }
    }

    [ProtoContract]
    public class HudProfile : MultiEntity, IHasPopup
    {
        [ProtoMember(1)]
        public Popup Popup = new Popup();

        Popup IHasPopup.Popup => Popup;
    }

    /// <summary>A named group of hands (its filter) shown in postflop diagrams.</summary>
    [ProtoContract]
    public class FilterGroup : MultiEntity
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public string Abbreviation;

        [ProtoMember(3)]
        public string Color;

        [ProtoMember(4)]
        public bool IsWeak;

        private ushort shortId;

        /// <summary>0 while no short-id repository is loaded (as Filter.ShortId).</summary>
        public ushort ShortId => shortId != 0 ? shortId : (shortId = Workflow.Get<FilterGroupsIdRepository>()?.GetShort(Id) ?? 0);
    }

    [ProtoContract]
    public class ExpressionStat : MultiEntity
    {
        [ProtoMember(1)]
        public StatisticalExpression Expression;

        public bool DependsOnBoard()
        {
            return Expression?.FiltersIds != null && Expression.FiltersIds.GetEntities<Filter>().Any(x => x.DependsOnBoard());
        }

        public bool DependsOnHoleCardsPs()
        {
            return Expression?.FiltersIds != null && Expression.FiltersIds.GetEntities<Filter>().Any(x => x.DependsOnHoleCardsPs());
        }
    }

    /// <summary>A mark shown next to players whose stats satisfy the expression: an image or a text.</summary>
    [ProtoContract]
    public class Badge : MultiEntity
    {
        [ProtoMember(1)]
        public string ImageFileName;

        [ProtoMember(2)]
        public StatisticalExpression StatisticalExpression;

        [ProtoMember(3)]
        public string Text;

        [ProtoMember(4)]
        public BorderOptions Border;

        [ProtoMember(5)]
        public string Background;

        [ProtoMember(6)]
        public FontOptions FontOptions;

        [ProtoMember(7)]
        public bool IsText;

        public string ImageFilePath => Path.Combine(Config.Directories.Images, ImageFileName ?? string.Empty);
    }

    [Serializable]
    [ProtoContract]
    public class ColorMarker
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public string Color;

        /// <summary>A property, so the marker choices can show it (WPF displays no fields).</summary>
        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public bool IsReg;

        public ColorMarker Clone()
        {
            return (ColorMarker)MemberwiseClone();
        }
    }

    [Serializable]
    [ProtoContract]
    public class PlayerColorMarker
    {
        [ProtoMember(1)]
        public NicknameRoom Player;

        [ProtoMember(2)]
        public ColorMarker ColorMarker;
    }

    /// <summary>Notes of a popup's notes container are grouped under its title.</summary>
    public class NoteGroup
    {
        public Guid Id;

        public string Title;
    }

    /// <summary>A preset note text offered in a note group's menu.</summary>
    [ProtoContract]
    public class QuickNote
    {
        [ProtoMember(1)]
        public string Text;
    }

    /// <summary>The preset notes of one note group.</summary>
    [ProtoContract]
    public class NoteGroupQuickNotes
    {
        [ProtoMember(1)]
        public Guid GroupId;

        [ProtoMember(2)]
        public List<QuickNote> QuickNotes = new List<QuickNote>();
    }

    /// <summary>A saved value (font, background, border) that cells can refer to by id.</summary>
    [ProtoContract]
    public class Template<T> : MultiEntity
    {
        [ProtoMember(1)]
        public T Value;

        public Template()
        {
        }

        public Template(T value)
        {
            Value = value;
        }
    }

    /// <summary>Either a reference to a Template&lt;T&gt; (TemplateId) or a value of its own.</summary>
    [ProtoContract]
    public class Templatable<T>
    {
        [ProtoMember(1)]
        public int TemplateId;

        [ProtoMember(2)]
        public T CustomValue;

        public Templatable()
        {
        }

        public Templatable(T customValue)
        {
            CustomValue = customValue;
        }

        public bool IsTemplated => TemplateId != 0;

        /// <summary>The template's value; the own value if the template is missing.</summary>
        public T Value
        {
            get
            {
                var template = IsTemplated ? TemplateId.GetEntity<Template<T>>() : null;
                return template != null ? template.Value : CustomValue;
            }
        }

        public void SetCustomValue(T value)
        {
            TemplateId = 0;
            CustomValue = value;
        }
    }

    [ProtoContract]
    public class CellBackground
    {
        [ProtoMember(1)]
        public string Background;

        public static CellBackground Default => new CellBackground { Background = "Transparent" };
    }
}

namespace ZenreVex.Common
{
    [ProtoContract]
    public class SerializableThickness
    {
        [ProtoMember(1)]
        public double Left;

        [ProtoMember(2)]
        public double Top;

        [ProtoMember(3)]
        public double Right;

        [ProtoMember(4)]
        public double Bottom;

        public SerializableThickness()
        {
        }

        public SerializableThickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public SerializableThickness(System.Windows.Thickness t) : this(t.Left, t.Top, t.Right, t.Bottom)
        {
        }

        public bool IsDefault()
        {
            return Left.IsAlmostZero() && Top.IsAlmostZero() && Right.IsAlmostZero() && Bottom.IsAlmostZero();
        }

        public System.Windows.Thickness ToThickness()
        {
            return new System.Windows.Thickness(Left, Top, Right, Bottom);
        }
    }
}
