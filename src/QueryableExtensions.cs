namespace AlriLio
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    public static class QueryableExtensions
    {
        /// <summary>
        /// Adds the predicate to the query only when the condition holds; otherwise the query is
        /// returned as it is.
        /// </summary>
        public static IQueryable<T> WhereIf<T>(this IQueryable<T> source, Func<bool> condition, Expression<Func<T, bool>> predicate)
        {
            return condition() ? source.Where(predicate) : source;
        }
    }
}
