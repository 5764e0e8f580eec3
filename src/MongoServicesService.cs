/*
 * Root of the service hierarchy. It stores the repository passed in and exposes ServiceConfig
 * keyed on this base type, so every service subclass for the same model shares one hook container.
 */
namespace MongoServices
{
    public abstract class MongoServicesService<TModel> : IMongoServicesService<TModel>
        where TModel : MongoServicesModel
    {
        protected IMongoServicesRepository<TModel> MongoServicesRepository { get; private set; }

        internal static ServiceConfigContainer<MongoServicesService<TModel>, TModel> ServiceConfig
        {
            get { return ServiceConfigContainer<MongoServicesService<TModel>, TModel>.Instance; }
        }

        public MongoServicesService(IMongoServicesRepository<TModel> mongoServicesRepository)
        {
            this.MongoServicesRepository = mongoServicesRepository;
        }
    }
}
