namespace MongoServices.Tests
{
    using System;
    using System.Linq;
    using System.Threading;

    using MongoDB.Bson;

    using Xunit;

    public class RepositoryTests : StandInTests
    {
        private readonly PersonRepository repository = new PersonRepository();

        [Fact]
        public void SaveStoresANewModelAndUpdatesItWhenSavedAgain()
        {
            var person = new Person { Name = "Ada" };
            this.repository.Save(person);

            Assert.NotEqual(ObjectId.Empty, person.Id);
            var stored = this.repository.GetById(person.Id);
            Assert.Equal("Ada", stored.Name);
            Assert.NotEqual(default(DateTime), stored.DateCreated);
            // A first save gives both stamps the same value.
            Assert.Equal(stored.DateCreated, stored.DateModified);

            // The pause keeps the second save's DateModified from falling on the same clock tick
            // as DateCreated, which the strict comparison below would reject.
            Thread.Sleep(20);
            stored.Name = "Ada Lovelace";
            this.repository.Save(stored);

            var updated = Assert.Single(this.repository.GetAll());
            Assert.Equal(person.Id, updated.Id);
            Assert.Equal("Ada Lovelace", updated.Name);
            Assert.Equal(stored.DateCreated, updated.DateCreated);
            Assert.True(updated.DateModified > stored.DateCreated);
        }

        [Fact]
        public void DeleteByIdAndSavingAModelMarkedForDeleteRemoveIt()
        {
            var ada = new Person { Name = "Ada" };
            var linus = new Person { Name = "Linus" };
            this.repository.Save(ada);
            this.repository.Save(linus);

            this.repository.DeleteById(ada.Id);
            Assert.Null(this.repository.GetById(ada.Id));

            linus.MarkForDelete();
            // Unmarking cancels the mark, so the next save updates the document instead of
            // removing it.
            linus.UnmarkForDelete();
            linus.Name = "Linus T";
            this.repository.Save(linus);
            Assert.Equal("Linus T", this.repository.GetById(linus.Id).Name);

            linus.MarkForDelete();
            this.repository.Save(linus);
            Assert.Empty(this.repository.GetAll());
        }

        [Fact]
        public void GetAllReadsTheModelsCollectionAndGetByIdOneOrNull()
        {
            this.repository.Save(new Person { Name = "Ada" });
            var linus = new Person { Name = "Linus" };
            this.repository.Save(linus);

            // Sorted so the check does not depend on the order in which GetAll yields documents.
            Assert.Equal(new[] { "Ada", "Linus" }, this.repository.GetAll().Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("Linus", this.repository.GetById(linus.Id).Name);
            // An id that was never stored gives null, not an exception.
            Assert.Null(this.repository.GetById(ObjectId.GenerateNewId()));
        }

        [Fact]
        public void TheCollectionIsTheOneNamedOnTheModel()
        {
            this.repository.Save(new Person { Name = "Ada" });
            Assert.Equal("Ada", Assert.Single(new PersonNameRepository().GetAll()).Name);

            var exception = Assert.Throws<MongoCollectionNameMissingException>(() => new UnnamedRepository().GetAll());
            Assert.Equal(typeof(Unnamed), exception.ModelType);
            Assert.Contains(typeof(Unnamed).FullName, exception.Message);
        }
    }
}
