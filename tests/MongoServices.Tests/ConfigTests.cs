/*
 * Tests how MongoServicesConfig finds the MongoDB URL and runs initializers. Each of the three
 * initializer classes appends a tag to the static SetupsRun list when its Setup is called. The
 * provider tests record which provider was asked for a URL, so the assertions read the order of
 * calls from those lists.
 */
namespace MongoServices.Tests
{
    using System;
    using System.Collections.Generic;

    using MongoDB.Driver;

    using Xunit;

    [MongoCollectionName("others")]
    public class Other : MongoServicesModel
    {
    }

    public class OtherRepository : ReadOnlyRepository<Other>
    {
    }

    public abstract class SharedServiceInitializer : IMongoServicesServiceInitializer
    {
        public abstract void Setup();
    }

    public class ServiceInitializer : SharedServiceInitializer
    {
        public override void Setup()
        {
            ConfigTests.SetupsRun.Add("service");
        }
    }

    public class RepositoryInitializer : IMongoServicesRepositoryInitializer
    {
        public void Setup()
        {
            ConfigTests.SetupsRun.Add("repository");
        }
    }

    public class ModelInitializer : IMongoServicesModelInitializer
    {
        public void Setup()
        {
            ConfigTests.SetupsRun.Add("model");
        }
    }

    public class ConfigTests
    {
        /// <summary>
        /// Never cleared, so the exact sequence asserted below holds only when each initializer
        /// runs once in the test process.
        /// </summary>
        internal static readonly List<string> SetupsRun = new List<string>();

        [Fact]
        public void ByDefaultTheUrlComesFromTheConfigurationFileAndItsAbsenceIsReported()
        {
            // Puts back the default provider, which other tests replace; Assert.Throws then
            // requires exactly ApplicationException, not a subclass.
            MongoServicesConfig.SetMongoUrlProvider(MongoServicesMongoUrlProvider.GetMongoUrl);

            var exception = Assert.Throws<ApplicationException>(() => new PersonRepository().GetAll());
            Assert.Contains("'MongoServiceConnectionString' was not specified in the configuration file", exception.Message);
        }

        [Fact]
        public void AProviderSetForOneModelWinsOverTheGlobalOneForThatModelAlone()
        {
            var used = new List<string>();
            MongoServicesConfig.SetMongoUrlProvider(() =>
            {
                used.Add("global");
                return new MongoUrl("mongodb://127.0.0.1/global");
            });
            // Called through the type name, so this provider is held statically and not by one
            // repository instance.
            OtherRepository.SetMongoUrlProvider(() =>
            {
                used.Add("other");
                return new MongoUrl("mongodb://127.0.0.1/other");
            });

            new OtherRepository().GetAll();
            new PersonRepository().GetAll();

            // Other asked only its own provider, and Person only the global one.
            Assert.Equal(new[] { "other", "global" }, used);
        }

        [Fact]
        public void InitializeRunsServiceThenRepositoryThenModelInitializers()
        {
            MongoServicesConfig.Initialize();

            Assert.Equal(new[] { "service", "repository", "model" }, SetupsRun);
        }
    }
}
