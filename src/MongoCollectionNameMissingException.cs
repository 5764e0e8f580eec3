namespace MongoServices
{
    using System;

    public class MongoCollectionNameMissingException : Exception
    {
        public Type ModelType { get; private set; }
        public MongoCollectionNameMissingException(Type modelType)
        {
            ModelType = modelType;
        }
    }
}
