/*
 * Orders a query by a key written as Expression<Func<T, object>>: the boxing conversion is taken
 * off so the query provider sees the key with its own type.
 */
using System.Linq.Expressions;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    public static class SortExpressionHelper
    {
        public static IOrderedQueryable<T> OrderBy<T>(IQueryable<T> source, Expression<Func<T, object>> key)
        {
            return Apply(source, key, nameof(Queryable.OrderBy));
        }

        public static IOrderedQueryable<T> OrderByDescending<T>(IQueryable<T> source, Expression<Func<T, object>> key)
        {
            return Apply(source, key, nameof(Queryable.OrderByDescending));
        }

        private static IOrderedQueryable<T> Apply<T>(IQueryable<T> source, Expression<Func<T, object>> key, string method)
        {
            var body = key.Body is UnaryExpression { NodeType: ExpressionType.Convert } convert ? convert.Operand : key.Body;
            var call = Expression.Call(typeof(Queryable), method, new[] { typeof(T), body.Type },
                source.Expression, Expression.Quote(Expression.Lambda(body, key.Parameters)));
            return (IOrderedQueryable<T>)source.Provider.CreateQuery<T>(call);
        }
    }
}
