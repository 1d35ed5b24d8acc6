// Stand-in for the Nancy web framework (not served by the package registry here): only what the back end calls.
using System;
using System.Collections.Generic;

namespace Nancy.TinyIoc
{
    public class TinyIoCContainer
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void Register<T>(T instance)
        {
            lock (_instances) _instances[typeof(T)] = instance;
        }

        public T Resolve<T>()
        {
            lock (_instances) return (T)_instances[typeof(T)];
        }
    }
}
