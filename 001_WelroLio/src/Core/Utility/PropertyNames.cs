using System;
using System.Linq.Expressions;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// The name of the property a lambda reads (m => m.A.B gives "B"), for PropertyChanged notifications.
    /// </summary>
    public static class PropertyNames
    {
        public static string Get<T>(Expression<Func<T, object>> property)
        {
            var body = property.Body;
            var unary = body as UnaryExpression;
            if (unary != null && unary.NodeType == ExpressionType.Convert)
                body = unary.Operand;
            var member = body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must read a property.", "property");
            return member.Member.Name;
        }
    }
}
