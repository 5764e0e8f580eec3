/*
 * A singleton per service-and-model pair that holds ordered before-save predicates and after-save
 * actions. Both lists are exposed directly and changed in place, so every caller shares them.
 */
namespace MongoServices
{
    using System;
    using System.Collections.Generic;

    internal sealed class ServiceConfigContainer<TService, TModel>
        where TService : MongoServicesService<TModel>
        where TModel : MongoServicesModel
    {
        public static ServiceConfigContainer<TService, TModel> Instance
        {
            get { return Nested.instance; }
        }

        private List<Func<TModel, bool>> _beforeSaveProcesses = new List<Func<TModel, bool>>();
        public List<Func<TModel, bool>> BeforeSaveProcesses
        {
            get { return _beforeSaveProcesses; }
        }

        private List<Action<TModel>> _afterSaveProcesses = new List<Action<TModel>>();
        public List<Action<TModel>> AfterSaveProcesses
        {
            get { return _afterSaveProcesses; }
        }
        
        private class Nested
        {
            internal static readonly ServiceConfigContainer<TService, TModel> instance =
                new ServiceConfigContainer<TService, TModel>();
        }
    }
}
