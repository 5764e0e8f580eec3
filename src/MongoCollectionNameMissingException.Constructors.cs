/*
 * Builds the exception raised when a model type lacks MongoCollectionNameAttribute; both public
 * constructors pass the type through FormatMessage before the base call, and the protected one
 * restores the exception during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace MongoServices
{
	[Serializable]
	public partial class MongoCollectionNameMissingException : ApplicationException
	{
        private MongoCollectionNameMissingException()
        {
        }

		public MongoCollectionNameMissingException(Type mongoServicesModelType)
			: base(FormatMessage(mongoServicesModelType))
		{
			this.ModelType = mongoServicesModelType;
		}

		public MongoCollectionNameMissingException(Type mongoServicesModelType, Exception innerException)
			: base(FormatMessage(mongoServicesModelType), innerException)
		{
			this.ModelType = mongoServicesModelType;
		}

		protected MongoCollectionNameMissingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

        /// <summary>
        /// Runs before the base constructor, so the type must be non-null; its namespace-qualified
        /// name goes into the message.
        /// </summary>
        protected static string FormatMessage(Type mongoServicesModelType)
        {
            return "The " + mongoServicesModelType.FullName + " model does not specify the MongoCollectionNameAttribute";
        }
	}
}
