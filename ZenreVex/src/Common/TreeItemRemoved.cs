/*
 * A Prism event that is published with a TreeItemEventArgs when a tree item is removed.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    public class TreeItemRemoved : CompositePresentationEvent<TreeItemEventArgs>
    {
    }
}
