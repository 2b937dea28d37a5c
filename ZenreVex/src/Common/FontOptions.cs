/*
 * Stores font settings that can be serialized, with protobuf fields 1 to 4. It also clones them,
 * compares them by value and checks them against a default. An attached Value property takes a
 * FontOptionsViewModel and applies its size, colour, weight and underline to a TextBlock or
 * TextBox. It then reapplies them whenever the view model raises PropertyChanged. The handler is
 * subscribed through the weak PropertyChangedEventManager and kept alive in the Handlers table, so
 * it can later be removed from the same options.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    [System.Serializable]
    [ProtoContract]
    public class FontOptions : ICloneable<FontOptions>, IHasDefault<FontOptions>, IHasIsDefault, System.IEquatable<FontOptions>
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached("Value", typeof(FontOptionsViewModel), typeof(FontOptions),
                new PropertyMetadata(null, ValueSetCallback));

        public static FontOptionsViewModel GetValue(DependencyObject obj)
        {
            return (FontOptionsViewModel)obj.GetValue(ValueProperty);
        }

        public static void SetValue(DependencyObject obj, FontOptionsViewModel value)
        {
            obj.SetValue(ValueProperty, value);
        }

        #region Статические функции

        /// <summary>
        /// Each element's handler of its current options. The options hold it weakly, so they
        /// keep no element alive, and the element keeps it.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<DependencyObject, System.EventHandler<System.ComponentModel.PropertyChangedEventArgs>> Handlers =
            new System.Runtime.CompilerServices.ConditionalWeakTable<DependencyObject, System.EventHandler<System.ComponentModel.PropertyChangedEventArgs>>();

        /// <summary>
        /// Applies the new font options to the TextBlock or TextBox and again on each of their
        /// changes; the options set before stop restyling it.
        /// </summary>
        private static void ValueSetCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Removal needs the very delegate instance that was added, which is why the handler is
            // looked up in Handlers rather than created again.
            if (e.OldValue is FontOptionsViewModel oldOptions && Handlers.TryGetValue(sender, out var oldHandler))
                System.ComponentModel.PropertyChangedEventManager.RemoveHandler(oldOptions, oldHandler, string.Empty);

            var fontOptions = e.NewValue as FontOptionsViewModel;
            // Clearing the options only unsubscribes. The element keeps the last size, colour and
            // decorations that were applied.
            if (fontOptions is null)
                return;

            var textBlock = sender as TextBlock;
            if (!(textBlock is null))
            {
                SetFontOptions(fontOptions, textBlock);
                // The lambda captures these options and this element. Subscribing with
                // string.Empty reacts to every property name, and each event reapplies all four
                // settings.
                System.EventHandler<System.ComponentModel.PropertyChangedEventArgs> handler = (s, e1) => SetFontOptions(fontOptions, textBlock);
                // AddOrUpdate replaces any handler stored earlier for the element, so the table
                // keeps one handler for each element.
                Handlers.AddOrUpdate(sender, handler);
                System.ComponentModel.PropertyChangedEventManager.AddHandler(fontOptions, handler, string.Empty);
            }

            var textBox = sender as TextBox;
            if (!(textBox is null))
            {
                textBox.SetFontOptions(fontOptions);
                System.EventHandler<System.ComponentModel.PropertyChangedEventArgs> handler = (s, e1) => textBox.SetFontOptions(fontOptions);
                Handlers.AddOrUpdate(sender, handler);
                System.ComponentModel.PropertyChangedEventManager.AddHandler(fontOptions, handler, string.Empty);
            }
        }

        private static void SetFontOptions(FontOptionsViewModel fontOptions, TextBlock textBlock)
        {
            if (textBlock is null)
                return;

            if (fontOptions is null)
                return;

            textBlock.FontSize = fontOptions.FontSize;
            // BrushConverter parses Foreground as a colour name or a colour string. A null
            // Foreground falls back to the default, "LightGray".
            textBlock.Foreground =
                (Brush)new BrushConverter().ConvertFromString(fontOptions.Foreground ?? Default.Foreground);

            textBlock.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;

            // Clearing removes every decoration on the TextBlock, including any that were set
            // elsewhere, and not just the underline.
            if (fontOptions.IsUnderlined)
                textBlock.TextDecorations.Add(TextDecorations.Underline);
            else
                textBlock.TextDecorations.Clear();
        }

        #endregion

        #region Свойства

        /// <summary>
        /// The protobuf field numbers identify these properties in serialized data. Changing a
        /// number would stop earlier saved options from reading back into the same property.
        /// </summary>
        [ProtoMember(1)]
        public double FontSize { get; set; }

        [ProtoMember(2)]
        public string Foreground { get; set; }

        [ProtoMember(3)]
        public bool IsBold { get; set; }

        [ProtoMember(4)]
        public bool IsUnderlined { get; set; }

        /// <summary>
        /// A new instance is built on every read, so a caller that changes the result affects no
        /// other caller.
        /// </summary>
        public static FontOptions Default =>
            new FontOptions()
            {
                FontSize = 14,
                Foreground = "LightGray",
                IsBold = false,
                IsUnderlined = false
            };

        #endregion

        #region IEquatable

        /// <summary>
        /// All four members are value types or strings, so the copy shares nothing mutable with the
        /// source.
        /// </summary>
        public FontOptions Clone() =>
            new FontOptions()
            {
                FontSize = FontSize,
                Foreground = Foreground,
                IsBold = IsBold,
                IsUnderlined = IsUnderlined
            };

        FontOptions IHasDefault<FontOptions>.Default() =>
            Default;

        public bool IsDefault() =>
            Default.Equals(this);

        /// <summary>
        /// FontSize matches within 1e-06, so 14 equals 14.0000001. Foreground uses ordinal string
        /// equality, so "LightGray" and "lightgray" differ.
        /// </summary>
        public bool Equals(FontOptions other) =>
            FontSize.IsAlmostEqual(other.FontSize, 1e-06) &&
            Foreground == other.Foreground &&
            IsBold == other.IsBold &&
            IsUnderlined == other.IsUnderlined;

        #endregion

        /// <summary>
        /// Example: Default gives "LightGray; 14;". The same options with bold and underline give
        /// "LightGray; 14; bold;underlined;".
        /// </summary>
        public override string ToString() =>
            $"{Foreground}; {FontSize};{(IsBold ? " bold;" : null)}{(IsUnderlined ? "underlined;" : null)}";
    }
}
