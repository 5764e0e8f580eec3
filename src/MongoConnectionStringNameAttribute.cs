/*
 * Marks a model class with the name of its configured connection string; subclasses inherit it,
 * and only one is allowed per class.
 */
using System;

namespace MongoServices
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class MongoConnectionStringNameAttribute : Attribute
    {
        /// <summary>
        /// The private setter fixes the name once the attribute is constructed.
        /// </summary>
        public string ConnectionStringName { get; private set; }

        public MongoConnectionStringNameAttribute(string connectionStringName)
        {
            this.ConnectionStringName = connectionStringName;
        }
    }
}
