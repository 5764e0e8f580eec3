[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MongoServices.Tests
{
    using System.ComponentModel.DataAnnotations;

    using MongoDB.Driver;

    using MongoServer;

    [MongoCollectionName("people")]
    public class Person : MongoServicesModel
    {
        [Required]
        public string Name { get; set; }
    }

    /// <summary>
    /// Maps to the same "people" collection as Person, so it reads documents written through
    /// PersonRepository.
    /// </summary>
    [MongoCollectionName("people")]
    public class PersonName : MongoServicesModel
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Has no MongoCollectionNameAttribute, for the missing-name exception test.
    /// </summary>
    public class Unnamed : MongoServicesModel
    {
    }

    public class PersonRepository : ReadWriteRepository<Person>
    {
    }

    public class PersonNameRepository : ReadOnlyRepository<PersonName>
    {
    }

    public class UnnamedRepository : ReadOnlyRepository<Unnamed>
    {
    }

    public class PersonService : ReadWriteService<Person>
    {
        public PersonService() : base(new PersonRepository())
        {
        }
    }

    /// <summary>
    /// Each test gets a MongoDB stand-in of its own on a free loopback port, as the global provider.
    /// </summary>
    public abstract class StandInTests
    {
        protected StandInTests()
        {
            var port = new MongoStandIn(0).Port;
            MongoServicesConfig.SetMongoUrlProvider(() => new MongoUrl("mongodb://127.0.0.1:" + port + "/test"));
        }
    }
}
