using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>The name and the (numeric) expression of an ExpressionStat.</summary>
    public class ExpressionStatViewModel : MultiEntityViewModel<ExpressionStat>
    {
        public ExpressionStatViewModel(ExpressionStat model) : base(model)
        {
        }

        public StatisticalExpressionViewModel Expression { get; private set; }

        public override void SetModel(ExpressionStat model)
        {
            base.SetModel(model);
            Expression = new StatisticalExpressionViewModel(model.Expression ?? new StatisticalExpression()) { ShouldBeDouble = true };
        }

        public override ExpressionStat GetModel(ExpressionStat model)
        {
            base.GetModel(model);
            model.Expression = Expression.GetModel();
            return model;
        }
    }
}
