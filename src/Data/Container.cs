/*
 * Boxes one value in a shared object so coroutines and lambdas can update it.
 */
namespace RenriLia.Data
{
    public class Container<T>
    {
        public Container(T data)
        {
            Value = data;
        }

        public Container()
        {

        }

        public T Value { get; set; }
    }
}
