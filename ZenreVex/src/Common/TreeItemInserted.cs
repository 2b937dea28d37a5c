/*
 * A Prism event that is published with a TreeItemEventArgs when a tree item is inserted.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    public class TreeItemInserted : CompositePresentationEvent<TreeItemEventArgs>
    {
    }
}
