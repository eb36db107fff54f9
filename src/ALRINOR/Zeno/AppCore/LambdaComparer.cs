/*
 * Wraps a lambda as an equality comparer and adds LINQ helpers built on it and on Aggregate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALRINOR.Zeno.AppCore
{

    public class LambdaComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _expression;

        public LambdaComparer(Func<T, T, bool> lambda)
        {
            _expression = lambda;
        }

        public bool Equals(T x, T y)
        {
            return _expression(x, y);

        }

        /// <summary>
        /// Every object hashes to 0, so hash-based users such as Distinct put all items in one
        /// bucket and decide equality by the lambda alone.
        /// </summary>
        public int GetHashCode(T obj)
        {
            return 0;
        }
    }

    public static class EnumerableExtensions
    {
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> list, Func<T, T, bool> lambda)
        {
            return list.Distinct(new LambdaComparer<T>(lambda));
        }

        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (T item in enumeration)
            {
                action(item);
            }
        }

        /// <summary>
        /// Pairs each element with its key once, then keeps the current best unless a later key is
        /// strictly greater, so ties return the first; empty input makes Aggregate throw.
        /// </summary>
        public static T MaxBy<T, R>(this IEnumerable<T> en, Func<T, R> evaluate)
            where R : IComparable<R>
        {
            return en.Select(t => new Tuple<T, R>(t, evaluate(t)))
                .Aggregate((max, next) => next.Item2.CompareTo(max.Item2) > 0 ? next : max).Item1;
        }

        public static T MinBy<T, R>(this IEnumerable<T> en, Func<T, R> evaluate)
            where R : IComparable<R>
        {
            return en.Select(t => new Tuple<T, R>(t, evaluate(t)))
                .Aggregate((max, next) => next.Item2.CompareTo(max.Item2) < 0 ? next : max).Item1;
        }
    }
}
