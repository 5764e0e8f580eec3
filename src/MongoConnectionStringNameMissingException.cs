/*
 * Defines the error for a model type that lacks a MongoConnectionStringNameAttribute. Every public
 * constructor builds its message from the type's full name through FormatMessage. The protected
 * constructor rebuilds the exception during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace MongoServices
{
    [Serializable]
    public class MongoConnectionStringNameMissingException : ApplicationException
    {
        /// <summary>
        /// Being private, this keeps callers from creating the exception without naming a model
        /// type.
        /// </summary>
        private MongoConnectionStringNameMissingException() { }
        public MongoConnectionStringNameMissingException(Type mongoServicesModelType) : base(FormatMessage(mongoServicesModelType)) { }
        public MongoConnectionStringNameMissingException(Type mongoServicesModelType, Exception innerException) : base(FormatMessage(mongoServicesModelType), innerException) { }
        protected MongoConnectionStringNameMissingException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// This is static because it runs in base-constructor arguments, before the instance
        /// exists. The type must not be null, since FullName is read directly.
        /// </summary>
        protected static string FormatMessage(Type mongoServicesModelType)
        {
            return "The " + mongoServicesModelType.FullName + " model does not specify the MongoConnectionStringNameAttribute";
        }
    }
}
