/*
 * Declares repository and service contracts in parallel layers: an empty marker interface, a
 * read-only layer that finds models by ObjectId or lists them, and a read-write layer that adds
 * save and delete. Service saves differ from repository saves. They report a SaveResult per model
 * and also accept a batch.
 */
namespace MongoServices
{
    using System.Collections.Generic;

    using MongoDB.Bson;

    public interface IMongoServicesRepository<TModel>
        where TModel : MongoServicesModel
    {
    }

    public interface IReadOnlyRepository<TModel> : IMongoServicesRepository<TModel>
        where TModel : MongoServicesModel
    {
        IEnumerable<TModel> GetAll();
        TModel GetById(ObjectId id);
    }

    public interface IReadWriteRepository<TModel> : IReadOnlyRepository<TModel>
        where TModel : MongoServicesModel
    {
        void Save(TModel model);

        void DeleteById(ObjectId id);
    }

    public interface IMongoServicesService<TModel>
        where TModel : MongoServicesModel
    { }

    public interface IReadOnlyService<TModel> : IMongoServicesService<TModel>
        where TModel : MongoServicesModel
    {
        IEnumerable<TModel> GetAll();
        TModel GetById(ObjectId id);
    }

    public interface IReadWriteService<TModel> : IReadOnlyService<TModel>
        where TModel : MongoServicesModel
    {
        SaveResult Save(TModel model);

        /// <summary>
        /// The result is keyed by the model instance, and MongoServicesModel does not override
        /// equality, so keys compare by reference.
        /// </summary>
        IDictionary<MongoServicesModel, SaveResult> Save(IEnumerable<TModel> models);

        void DeleteById(ObjectId id);
    }

    /// <summary>
    /// Before-save predicates are checked ahead of validation, so a model failing both reports
    /// BeforeSaveFailure.
    /// </summary>
    public enum SaveResult
    {
        BeforeSaveFailure,
        Saved,
        ValidationFailure
    }
}
