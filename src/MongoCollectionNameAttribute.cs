/*
 * Names the MongoDB collection for a model class. Because Inherited is false, a subclass of a
 * tagged model does not get its base's name, even when the lookup asks for inherited attributes.
 */
namespace MongoServices
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class MongoCollectionNameAttribute : Attribute
    {
        public string CollectionName { get; private set; }
        
        public MongoCollectionNameAttribute(string collectionName)
        {
            this.CollectionName = collectionName;
        }
    }
}
