/*
 * Service layers that forward reads to a repository and wrap writes in a pipeline. Save runs the
 * model's before-save predicates, then DataAnnotations validation. Only if both pass does it hand
 * the model to the repository and run the after-save actions. Deletes by id skip the pipeline
 * entirely.
 */
namespace MongoServices
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    using MongoDB.Bson;

    public abstract class ReadOnlyService<TModel> : MongoServicesService<TModel>, IReadOnlyService<TModel>
        where TModel : MongoServicesModel
    {
        protected IReadOnlyRepository<TModel> ReadOnlyRepository { get; private set; }

        public ReadOnlyService(IReadOnlyRepository<TModel> readOnlyRepository) : base(readOnlyRepository)
        {
            this.ReadOnlyRepository = readOnlyRepository;
        }

        public IEnumerable<TModel> GetAll()
        {
            return ReadOnlyRepository.GetAll();
        }

        public TModel GetById(ObjectId id)
        {
            return ReadOnlyRepository.GetById(id);
        }
    }

    public abstract class ReadWriteService<TModel> : ReadOnlyService<TModel>, IReadWriteService<TModel>
        where TModel : MongoServicesModel
    {
        protected IReadWriteRepository<TModel> ReadWriteRepository { get; private set; }

        public ReadWriteService(IReadWriteRepository<TModel> readWriteRepository)
            : base(readWriteRepository)
        {
            this.ReadWriteRepository = readWriteRepository;
        }

        /// <summary>
        /// Any stops at the first predicate returning false. For hooks [true, false, X], X never
        /// runs. An empty list counts as passed.
        /// </summary>
        private bool ProcessBeforeSaveProcesses(TModel model)
        {
            var allBeforeSaveProcessesPassed = true;
            if (ServiceConfig.BeforeSaveProcesses.Any(p => !p(model)))
            {
                allBeforeSaveProcessesPassed = false;
            }
            return allBeforeSaveProcessesPassed;
        }

        private void ProcessAfterSaveProcesses(TModel model)
        {
            ServiceConfig.AfterSaveProcesses.ForEach(a => a(model));
        }

        private bool Validate(TModel model)
        {
            var validationResults = new List<ValidationResult>();
            var context = new ValidationContext(model, null, null);
            // Passing true checks every validation attribute, not only Required. The method's bool
            // result is ignored, and success means the results list stayed empty.
            Validator.TryValidateObject(model, context, validationResults, true);
            return validationResults.Count == 0;
        }

        /// <summary>
        /// Before-save predicates see the model before validation and may change it. A model marked
        /// for delete still goes through both checks, so they can block the delete. After-save
        /// actions run only if the repository save returns without throwing; an exception
        /// propagates with no SaveResult.
        /// </summary>
        public SaveResult Save(TModel model)
        {
            if (!ProcessBeforeSaveProcesses(model))
            {
                return SaveResult.BeforeSaveFailure;
            }
            else if (!Validate(model))
            {                
                return SaveResult.ValidationFailure;
            }
            else
            {
                this.ReadWriteRepository.Save(model);
                this.ProcessAfterSaveProcesses(model);
                return SaveResult.Saved;
            }
        }

        /// <summary>
        /// Each model is saved on its own, and a failed model does not stop the rest. If the same
        /// instance appears twice, Add throws once it is saved a second time, and models already
        /// saved stay saved.
        /// </summary>
        public IDictionary<MongoServicesModel, SaveResult> Save(IEnumerable<TModel> models)
        {
            var modelSaveResults = new Dictionary<MongoServicesModel, SaveResult>();
            foreach (var model in models)
            {
                modelSaveResults.Add(model, this.Save(model));
            }
            return modelSaveResults;
        }

        public void DeleteById(ObjectId id)
        {
            this.ReadWriteRepository.DeleteById(id);
        }

        /// <summary>
        /// Hooks are static per model and last for the process, so adding or clearing affects every
        /// service of that model.
        /// </summary>
        public static void AddBeforeSaveProcess(Func<TModel, bool> process)
        {
            ServiceConfig.BeforeSaveProcesses.Add(process);
        }

        public static void ClearBeforeSaveProcesses()
        {
            ServiceConfig.BeforeSaveProcesses.Clear();
        }

        public static void AddAfterSaveProcess(Action<TModel> process)
        {
            ServiceConfig.AfterSaveProcesses.Add(process);
        }

        public static void ClearAfterSaveProcesses()
        {
            ServiceConfig.AfterSaveProcesses.Clear();
        }
    }
}
