/*
 * Discovers and runs startup hooks by reflection. Each concrete class implementing one of three
 * initializer interfaces is instantiated, and its Setup is called. Only assemblies already loaded
 * into the current AppDomain when Initialize runs are scanned. Within one kind, order follows the
 * order of GetAssemblies and then GetTypes. Calling Initialize again creates fresh instances and
 * runs every Setup again.
 */
namespace MongoServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using MongoDB.Driver;

    public interface IMongoServicesRepositoryInitializer
    {
        void Setup();
    }

    public interface IMongoServicesServiceInitializer
    {
        void Setup();
    }

    public interface IMongoServicesModelInitializer
    {
        void Setup();
    }

    public static class MongoServicesConfig
    {
        /// <summary>
        /// Runs service initializers first, then repository initializers, then model initializers,
        /// so model setup can rely on hooks and providers already being registered.
        /// </summary>
        public static void Initialize()
        {
            var allAssemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            InitializeServiceConfig(allAssemblies);
            InitializeRepositoryConfig(allAssemblies);
            InitializeModelConfig(allAssemblies);
        }

        private static void InitializeModelConfig(List<Assembly> assemblies)
        {
            var initializers = new List<Type>();
            assemblies.ForEach(a => getTypes(a, typeof(IMongoServicesModelInitializer), initializers));
            foreach (var initializer in initializers)
            {
                // Activator.CreateInstance needs a public parameterless constructor and throws
                // otherwise. An exception from any Setup stops the initializers after it.
                var init = (IMongoServicesModelInitializer)Activator.CreateInstance(initializer);
                init.Setup();
            }
        }

        private static void InitializeRepositoryConfig(List<Assembly> assemblies)
        {
            var initializers = new List<Type>();
            assemblies.ForEach(a => getTypes(a, typeof(IMongoServicesRepositoryInitializer), initializers));
            foreach (var initializer in initializers)
            {
                var init = (IMongoServicesRepositoryInitializer)Activator.CreateInstance(initializer);
                init.Setup();
            }
        }

        private static void InitializeServiceConfig(List<Assembly> assemblies)
        {
            var initializers = new List<Type>();
            assemblies.ForEach(a => getTypes(a, typeof(IMongoServicesServiceInitializer), initializers));
            foreach (var initializer in initializers)
            {
                var init = (IMongoServicesServiceInitializer)Activator.CreateInstance(initializer);
                init.Setup();
            }
        }

        /// <summary>
        /// Appends to the caller's list instead of returning one, so matches build up across
        /// assemblies. The IsClass and !IsAbstract checks drop the interface itself and abstract
        /// bases, which could not be instantiated.
        /// </summary>
        private static Action<Assembly, Type, List<Type>> getTypes = (assembly, type, list) =>
        {
            list.AddRange(assembly.GetTypes().Where(t => type.IsAssignableFrom(t) && t.IsClass && !t.IsAbstract));
        };

        /// <summary>
        /// Replaces the default for every repository whose model has no provider of its own.
        /// </summary>
        public static void SetMongoUrlProvider(Func<MongoUrl> provider)
        {
            GlobalConfigContainer.Instance.MongoUrlProvider = provider;
        }
    }
}
