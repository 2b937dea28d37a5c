namespace ZenreVex.Replayer
{
    using System.Windows;

    using global::Common;

    using ZenreVex.Poker;

    /// <summary>
    /// Display state of one card in the replayer. Its properties are plain auto-properties, so
    /// assigning them raises no change notification through ObservableObject.
    /// </summary>
    public class ReplayerCardViewModel : ObservableObject
    {
        /// <summary>
        /// Gets or sets the card bounds.
        /// </summary>
        public Rect Bounds { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is card hidden.
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Gets or sets the card.
        /// </summary>
        public Card Card { get; set; }
    }
}
