using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class CommonModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new FilterEditorSevice());
            Workflow.RegisterInstance<IMultiEntityEditorService<Badge>>(new BadgeEditorService());
            Workflow.RegisterInstance<IMultiEntityEditorService<ExpressionStat>>(new ExpressionStatEditorService());
        }
    }
}
