using System.Collections.Generic;

namespace FenvotiaPool
{
    /// <summary>
    /// Hands out copies of a prototype and takes them back for reuse.
    /// </summary>
    public class Pool<T> where T : IPooleableObject
    {
        private readonly T _prototype;
        private readonly List<T> _free = new List<T>();
        private readonly List<T> _used = new List<T>();

        public Pool(T prototype)
        {
            _prototype = prototype;
        }

        /// <summary>
        /// Sets how many objects the pool holds: new ones are generated, spare free ones destroyed.
        /// Objects handed out are never destroyed here.
        /// </summary>
        public void SetSize(int size)
        {
            while (_free.Count + _used.Count < size)
            {
                _free.Add((T) _prototype.Generate());
            }

            while (_free.Count + _used.Count > size && _free.Count > 0)
            {
                _free[_free.Count - 1].DestroyObject();
                _free.RemoveAt(_free.Count - 1);
            }
        }

        /// <summary>
        /// A free object, or a new one when none is free.
        /// </summary>
        public T Take()
        {
            if (_free.Count == 0)
            {
                _free.Add((T) _prototype.Generate());
            }

            var obj = _free[_free.Count - 1];
            _free.RemoveAt(_free.Count - 1);
            _used.Add(obj);
            return obj;
        }

        public void Release(T obj)
        {
            if (_used.Remove(obj))
            {
                _free.Add(obj);
            }
        }

        public List<T> GetUsedObjects()
        {
            return _used;
        }
    }
}
