/*
 * A console demo that turns each command-line argument into a Person, stores them all through one
 * PersonService call, and prints each name's SaveResult and the stored names. Once at least three
 * names are saved, it reads the first back by id and saves it again. It then removes the second by
 * marking it for delete and saving it, removes the third with DeleteById, and prints what is left.
 */
namespace Example
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    using MongoServices;

    [MongoCollectionName("people")]
    public class Person : MongoServicesModel
    {
        [Required]
        public string Name { get; set; }
    }

    public class PersonRepository : ReadWriteRepository<Person>
    {
    }

    public class PersonService : ReadWriteService<Person>
    {
        public PersonService() : base(new PersonRepository())
        {
        }
    }

    public class PersonServiceInitializer : IMongoServicesServiceInitializer
    {
        public void Setup()
        {
            // Returning false for the name "Nobody" makes Save report BeforeSaveFailure for that
            // person and leave it unstored.
            PersonService.AddBeforeSaveProcess(p => p.Name != "Nobody");
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // Runs the service initializers, PersonServiceInitializer among them, so it must come
            // before the first Save for the "Nobody" rule to apply.
            MongoServicesConfig.Initialize();
            var service = new PersonService();

            var results = service.Save(args.Select(name => new Person { Name = name }).ToList());
            foreach (var result in results)
            {
                Console.WriteLine("'" + ((Person)result.Key).Name + "': " + result.Value);
            }
            Print("Stored", service);

            var saved = results.Where(r => r.Value == SaveResult.Saved).Select(r => (Person)r.Key).ToList();
            if (saved.Count < 3)
            {
                Console.WriteLine("Give three names or more that can be saved to go on.");
                return;
            }

            var first = service.GetById(saved[0].Id);
            Console.WriteLine("Read back by id: " + first.Name + ", created " + first.DateCreated.ToString("o"));
            first.Name += " (saved again)";
            Console.WriteLine(first.Name + ": " + service.Save(first));

            saved[1].MarkForDelete();
            Console.WriteLine(saved[1].Name + " marked for delete: " + service.Save(saved[1]));
            service.DeleteById(saved[2].Id);
            Console.WriteLine(saved[2].Name + " deleted by id");
            Print("Left", service);
        }

        private static void Print(string heading, PersonService service)
        {
            Console.WriteLine(heading + ": " + string.Join(", ", service.GetAll().Select(p => p.Name)));
        }
    }
}
