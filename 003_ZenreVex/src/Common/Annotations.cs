// Code-analysis hints; Model files import this namespace.
namespace ZenreVex.Common.Annotations
{
}
