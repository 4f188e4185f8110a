// Stand-in for Ninject (IKernel, StandardKernel, Bind<T>().ToConstant, Get<T>): a kernel that keeps
// one constant per service type and hands it out on request.
using System;
using System.Collections.Generic;
using Ninject.Syntax;

namespace Ninject
{
    public interface IKernel
    {
        IBindingToSyntax<T> Bind<T>();

        object Get(Type service);
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, object> constants = new Dictionary<Type, object>();

        public IBindingToSyntax<T> Bind<T>()
        {
            return new BindingBuilder<T>(constants);
        }

        public object Get(Type service)
        {
            lock (constants)
            {
                object value;
                if (constants.TryGetValue(service, out value))
                {
                    return value;
                }
            }
            throw new ActivationException("Error activating " + service.Name + ": no matching bindings are available.");
        }

        private class BindingBuilder<T> : IBindingToSyntax<T>
        {
            private readonly Dictionary<Type, object> constants;

            public BindingBuilder(Dictionary<Type, object> constants)
            {
                this.constants = constants;
            }

            public void ToConstant(T value)
            {
                lock (constants)
                {
                    constants[typeof(T)] = value;
                }
            }
        }
    }

    public static class ResolutionExtensions
    {
        public static T Get<T>(this IKernel kernel)
        {
            return (T)kernel.Get(typeof(T));
        }
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message)
        {
        }
    }
}

namespace Ninject.Syntax
{
    public interface IBindingToSyntax<T>
    {
        void ToConstant(T value);
    }
}
