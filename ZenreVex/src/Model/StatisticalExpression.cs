using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>A formula over filter stats; the text holds filter ids, FiltersIds lists the ids it uses.</summary>
    [ProtoContract]
    public class StatisticalExpression
    {
        [ProtoMember(1)]
        public string Value;

        [ProtoMember(2)]
        public List<int> FiltersIds = new List<int>();

        /// <summary>Turns a text with filter names into an expression with filter ids (longer names first).</summary>
        public static StatisticalExpression ParseNames(string text)
        {
            var expression = new StatisticalExpression { Value = text ?? string.Empty };
            foreach (var filter in MultyEntityExtensions.FiltersRep.Value.ListObjects
                         .Where(x => !string.IsNullOrEmpty(x.Name)).OrderByDescending(x => x.Name.Length))
            {
                if (!expression.Value.Contains(filter.Name))
                    continue;
                expression.Value = expression.Value.Replace(filter.Name, filter.Id.ToString());
                expression.FiltersIds.Add(filter.Id);
            }
            return expression;
        }
    }
}
