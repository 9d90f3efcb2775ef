/*
 * Applies a Where filter only when the condition is true and otherwise returns the query
 * unchanged, so optional filters can be chained in a single expression.
 */
using System.Linq.Expressions;

namespace JALREVIO.Server.Helpers;

public static class IQueryableExtensions
{
    public static IQueryable<T> ConditionalWhere<T>(this IQueryable<T> source, bool condition, Expression<Func<T, bool>> predicate)
    {
        if (condition)
        {
            return source.Where(predicate);
        }
        return source;
    }
}
