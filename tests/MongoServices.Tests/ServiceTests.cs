/*
 * Tests ReadWriteService through PersonService. A before-save process returning false gives
 * BeforeSaveFailure, and a model failing its Required attribute gives ValidationFailure. Neither
 * is stored, and after-save processes run only for stored models.
 */
namespace MongoServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using MongoDB.Bson;

    using Xunit;

    public class ServiceTests : StandInTests, IDisposable
    {
        private readonly PersonService service = new PersonService();

        private readonly List<string> savedNames = new List<string>();

        /// <summary>
        /// The processes are registered statically on the service type, so every test adds them
        /// again here and Dispose, which xUnit calls after each test, clears them; without that
        /// they would pile up, and old lambdas would write to the lists of earlier test instances.
        /// </summary>
        public ServiceTests()
        {
            PersonService.AddBeforeSaveProcess(p => p.Name != "Refused");
            PersonService.AddAfterSaveProcess(p => this.savedNames.Add(p.Name));
        }

        public void Dispose()
        {
            PersonService.ClearBeforeSaveProcesses();
            PersonService.ClearAfterSaveProcesses();
        }

        [Fact]
        public void SaveRunsTheProcessesAndStoresOnlyAValidModel()
        {
            Assert.Equal(SaveResult.BeforeSaveFailure, this.service.Save(new Person { Name = "Refused" }));
            // A Person with no Name fails the Required check on Name.
            Assert.Equal(SaveResult.ValidationFailure, this.service.Save(new Person()));
            Assert.Empty(this.service.GetAll());
            Assert.Empty(this.savedNames);

            Assert.Equal(SaveResult.Saved, this.service.Save(new Person { Name = "Ada" }));
            Assert.Equal("Ada", Assert.Single(this.service.GetAll()).Name);
            Assert.Equal(new[] { "Ada" }, this.savedNames);

            // With both lists cleared, the name refused before is stored and no after-save process
            // runs.
            PersonService.ClearBeforeSaveProcesses();
            PersonService.ClearAfterSaveProcesses();
            Assert.Equal(SaveResult.Saved, this.service.Save(new Person { Name = "Refused" }));
            Assert.Equal(new[] { "Ada" }, this.savedNames);
        }

        [Fact]
        public void SaveManyGivesEachModelItsOwnResult()
        {
            var ada = new Person { Name = "Ada" };
            var refused = new Person { Name = "Refused" };
            var nameless = new Person();

            // Saving many returns one result per model, keyed by the model instance itself, and
            // stores only the models that pass.
            var results = this.service.Save(new[] { ada, refused, nameless });

            Assert.Equal(SaveResult.Saved, results[ada]);
            Assert.Equal(SaveResult.BeforeSaveFailure, results[refused]);
            Assert.Equal(SaveResult.ValidationFailure, results[nameless]);
            Assert.Equal(ada.Id, Assert.Single(this.service.GetAll()).Id);
        }

        [Fact]
        public void GetAllGetByIdAndDeleteByIdGoThroughTheRepository()
        {
            var ada = new Person { Name = "Ada" };
            var linus = new Person { Name = "Linus" };
            this.service.Save(new[] { ada, linus });

            Assert.Equal(2, this.service.GetAll().Count());
            Assert.Equal("Linus", this.service.GetById(linus.Id).Name);
            Assert.Null(this.service.GetById(ObjectId.GenerateNewId()));

            this.service.DeleteById(ada.Id);
            Assert.Equal(linus.Id, Assert.Single(this.service.GetAll()).Id);
        }
    }
}
