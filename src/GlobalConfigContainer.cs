/*
 * Holds one process-wide MongoUrl provider, which defaults to reading the configured connection
 * string. Repositories fall back to it when their own per-model provider is null. The nested class
 * delays construction until Instance is first read.
 */
namespace MongoServices
{
    using System;

    using MongoDB.Driver;

    internal sealed class GlobalConfigContainer
    {
        public static GlobalConfigContainer Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// Replaceable through MongoServicesConfig.SetMongoUrlProvider, which changes it for every
        /// repository without its own provider.
        /// </summary>
        private Func<MongoUrl> _mongoUrlProvider = MongoServicesMongoUrlProvider.GetMongoUrl;

        public Func<MongoUrl> MongoUrlProvider
        {
            get { return this._mongoUrlProvider; }
            set { this._mongoUrlProvider = value; }
        }

        private class Nested
        {
            internal static readonly GlobalConfigContainer instance;

            static Nested()
            {
                instance = new GlobalConfigContainer();
            }
        }      
    }
}
