/*
 * Base for stored documents: an ObjectId key, plus creation and modification stamps that only this
 * assembly may set. It also carries an in-memory delete flag that turns ReadWriteRepository.Save
 * into a delete.
 */
namespace MongoServices
{
    using System;

    using MongoDB.Bson;
    using MongoDB.Bson.Serialization.Attributes;

    public abstract class MongoServicesModel
    {
        public ObjectId Id { get; set; }

        public DateTime DateCreated { get; internal set; }

        public DateTime DateModified { get; internal set; }

        /// <summary>
        /// BsonIgnore keeps the flag out of stored documents, so a freshly loaded model starts
        /// unmarked.
        /// </summary>
        [BsonIgnore]
        public bool MarkedForDelete { get; private set; }

        public void MarkForDelete()
        {
            this.MarkedForDelete = true;
        }

        public void UnmarkForDelete()
        {
            this.MarkedForDelete = false;
        }        
    }
}
