/*
 * Returns the first attribute of type T on a member, or null when there is none. inherit defaults
 * to false, and with several matches the first in GetCustomAttributes order wins.
 */
namespace MongoServices
{
    using System;
    using System.Linq;
    using System.Reflection;

    public static class ReflectionsExtensions
    {
        public static T GetCustomAttribute<T>(this MemberInfo member, bool inherit = false) where T : Attribute
        {
            var attributes = member.GetCustomAttributes(typeof(T), inherit);
            if (attributes.Length > 0)
            {
                return (T)attributes.First();
            }
            return null;
        }
    }
}
