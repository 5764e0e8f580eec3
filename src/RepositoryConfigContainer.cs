/*
 * A singleton per repository-and-model pair that holds an optional URL provider. While it is null,
 * the default, repositories use the global provider. The nested class delays creation until
 * Instance is first read.
 */
namespace MongoServices
{
    using System;

    using MongoDB.Driver;

    internal sealed class RepositoryConfigContainer<TRepo, TModel>
        where TRepo : MongoServicesRepository<TModel>
        where TModel : MongoServicesModel
    {
        public static RepositoryConfigContainer<TRepo, TModel> Instance
        {
            get { return Nested.instance; }
        }

        public Func<MongoUrl> MongoUrlProvider { get; set; }

        private class Nested
        {         
            internal static readonly RepositoryConfigContainer<TRepo, TModel> instance =
                new RepositoryConfigContainer<TRepo, TModel>();
        }        
    }
}
