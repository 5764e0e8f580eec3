/*
 * A lazily created singleton with one instance per closed TModel; it declares no members besides
 * Instance.
 */
namespace MongoServices
{
    internal sealed class ModelConfigContainer<TModel>
        where TModel : MongoServicesModel
    {
        public static ModelConfigContainer<TModel> Instance
        {
            get { return Nested.instance; }
        }

        private class Nested
        {
            internal static readonly ModelConfigContainer<TModel> instance = new ModelConfigContainer<TModel>();
        }
    }
}
