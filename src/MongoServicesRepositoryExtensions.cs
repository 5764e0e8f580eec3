/*
 * Adds concrete operations to the base repository. The read-only layer lists every document or
 * finds one by id. The read-write layer saves or deletes. Save deletes a model marked for delete;
 * otherwise it stamps the model's dates and stores it through the driver's Save.
 */
namespace MongoServices
{
    using MongoDB.Bson;
    using MongoDB.Driver.Builders;

    public abstract class ReadOnlyRepository<TModel> : MongoServicesRepository<TModel>, IReadOnlyRepository<TModel>
        where TModel : MongoServicesModel
    {
        public System.Collections.Generic.IEnumerable<TModel> GetAll()
        {
            return this.Collection.FindAllAs<TModel>();
        }

        public TModel GetById(ObjectId id)
        {
            return this.Collection.FindOneByIdAs<TModel>(id);
        }
    }

    public abstract class ReadWriteRepository<TModel> : ReadOnlyRepository<TModel>, IReadWriteRepository<TModel>
        where TModel : MongoServicesModel
    {
        public virtual void Save(TModel model)
        {
            if (model.MarkedForDelete)
            {
                DeleteById(model.Id);
            }
            else
            {
                // DateCreated is only set while still default(DateTime), so saving again keeps the
                // first creation time. DateModified takes local time on every save.
                if (model.DateCreated == default(System.DateTime))
                {
                    model.DateCreated = System.DateTime.Now;
                }

                model.DateModified = System.DateTime.Now;

                this.Collection.Save(model);
            }
        }                

        public void DeleteById(ObjectId id)
        {
            // Removes documents whose _id matches; an id with no document removes nothing.
            this.Collection.Remove(Query.EQ("_id", id));
        }
    }
}
