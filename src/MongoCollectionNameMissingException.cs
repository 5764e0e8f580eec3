/*
 * A partial exception that records which model type had no collection name.
 */
namespace MongoServices
{
    using System;

    public partial class MongoCollectionNameMissingException : ApplicationException
    {
        public Type ModelType { get; private set; }
    }
}
