using Common;

namespace ZenreVex
{
    public static class UnnecessaryStrokesHelper
    {
        /// <summary>Hand text read from another tracker that begins with a file header line (whole or missing its first letter) is cut at the first "\n" sequence.</summary>
        public static string RemoveFirstIfUnnecessary(string hand)
        {
            return hand.StartsWith("File") || hand.StartsWith("ile") ? hand.FromFirstToEnd("\\n") : hand;
        }
    }
}
