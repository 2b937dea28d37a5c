using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class CommonModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new FilterEditorSevice());
        }
    }
}
