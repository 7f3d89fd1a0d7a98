// Stand-in for Unity.Entities: the active World and its managers.
using System;
using System.Collections.Generic;

namespace Unity.Entities
{
    public sealed class World
    {
        private readonly Dictionary<Type, object> managers = new Dictionary<Type, object>();

        public static World Active { get; } = new World();

        public T GetOrCreateManager<T>() where T : new()
        {
            if (!managers.TryGetValue(typeof(T), out object manager)) managers[typeof(T)] = manager = new T();
            return (T)manager;
        }
    }
}
