/*
 * Adds a ForEach extension, visible only inside this assembly, that runs an action on every item
 * of a sequence in enumeration order.
 */
using System;
using System.Collections.Generic;

namespace MongoServices
{
    /// <summary>
    /// Extension methods for IEnumerable.
    /// </summary>
    internal static class IEnumerableExtensions
    {
        /// <summary>
        /// Iterates an IEnumerable executing an action with each item. Use like: objects.ForEach(o => DoSomething(o));
        /// </summary>
        /// <typeparam name="T">IEnumerable item type.</typeparam>
        /// <param name="objects">The IEnumerable&lt;T&gt;.</param>
        /// <param name="action">The action.</param>
        public static void ForEach<T>(this IEnumerable<T> objects, Action<T> action)
        {
            // Runs at once rather than deferred; an exception from the action stops the loop and
            // propagates, leaving later items unvisited.
            foreach (var obj in objects)
            {
                action(obj);
            }
        }
    }
}
