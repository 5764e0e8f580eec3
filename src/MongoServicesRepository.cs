/*
 * Base repository that lazily binds each instance to one MongoDB collection. On first Collection
 * access it picks a URL provider, the per-model one if set and otherwise the global one. It opens
 * the database from that URL and fetches the collection named by CollectionName. The collection is
 * then cached per instance, so a later provider change only affects instances that have not yet
 * touched Collection.
 */
namespace MongoServices
{
    using System;

    using MongoDB.Driver;

    public abstract class MongoServicesRepository<TModel> : IMongoServicesRepository<TModel>
        where TModel : MongoServicesModel
    {        
        private MongoCollection<TModel> _collection;

        /// <summary>
        /// Throws MongoCollectionNameMissingException when the model lacks the attribute and no
        /// subclass overrides this. The lookup only runs on first Collection access, so the error
        /// appears at the first query, not at construction.
        /// </summary>
        protected virtual string CollectionName
        {
            get
            {
                var attribute = typeof(TModel).GetCustomAttribute<MongoCollectionNameAttribute>(true);
                if (attribute == null)
                {
                    throw new MongoCollectionNameMissingException(typeof(TModel));
                }
                return attribute.CollectionName;
            }
        }

        protected MongoCollection<TModel> Collection
        {
            get
            {
                if (_collection == null)
                {
                    _collection = Database.GetCollection<TModel>(CollectionName);
                }
                return _collection;
            }
        }

        private MongoDatabase Database
        {
            get
            {
                // A null per-model provider falls through to the global one. The chosen provider
                // is invoked each time this property is read.
                Func<MongoUrl> mongoUrlProvider = RepositoryConfig.MongoUrlProvider == null ? GlobalConfig.MongoUrlProvider : RepositoryConfig.MongoUrlProvider;
                return MongoDatabase.Create(mongoUrlProvider());
            }
        }

        /// <summary>
        /// Static, so the provider applies to the model type, not to one repository instance.
        /// </summary>
        public static void SetMongoUrlProvider(Func<MongoUrl> provider)
        {
            RepositoryConfig.MongoUrlProvider = provider;
        }

        internal static GlobalConfigContainer GlobalConfig
        {
            get { return GlobalConfigContainer.Instance; }
        }

        /// <summary>
        /// Keyed on MongoServicesRepository&lt;TModel&gt; rather than the concrete subclass, so all
        /// repositories of one model share one provider.
        /// </summary>
        internal static RepositoryConfigContainer<MongoServicesRepository<TModel>, TModel> RepositoryConfig
        {
            get { return RepositoryConfigContainer<MongoServicesRepository<TModel>, TModel>.Instance; }
        }
    }
}
