/*
 * The default global provider. It builds a MongoUrl from the "MongoServiceConnectionString" entry
 * in the application configuration file.
 */
namespace MongoServices
{
    using System;
    using System.Configuration;

    using MongoDB.Driver;

    public static class MongoServicesMongoUrlProvider
    {
        public static MongoUrl GetMongoUrl()
        {
            const string connectionStringName = "MongoServiceConnectionString";
            const string connectionStringDisplayName = "'MongoServiceConnectionString'";

            // A missing entry raises ApplicationException here. A present but malformed string
            // instead fails inside MongoUrlBuilder.
            if (ConfigurationManager.ConnectionStrings[connectionStringName] == null)
            {
                throw new ApplicationException("The " + connectionStringDisplayName + " was not specified in the configuration file.");
            }

            var builder = new MongoUrlBuilder(ConfigurationManager.ConnectionStrings[connectionStringName].ConnectionString);
            return builder.ToMongoUrl();
        }
    }
}
