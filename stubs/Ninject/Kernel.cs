// Stand-in for Ninject's kernel (IKernel, StandardKernel, Bind<T>().ToConstant, Get<T>), written
// from the project's calls: a service type bound to one constant instance and resolved by type.
namespace Ninject
{
    using System;
    using System.Collections.Generic;

    public interface IKernel
    {
        Syntax.IBindingToSyntax<T> Bind<T>();

        object Get(Type service);
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, object> m_Constants = new Dictionary<Type, object>();

        public Syntax.IBindingToSyntax<T> Bind<T>()
        {
            return new Syntax.BindingToSyntax<T>(value => { lock (m_Constants) { m_Constants[typeof(T)] = value; } });
        }

        public object Get(Type service)
        {
            lock (m_Constants)
            {
                if (m_Constants.TryGetValue(service, out object value))
                {
                    return value;
                }
            }

            throw new ActivationException("Error activating " + service.Name + ": no binding is available.");
        }
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message)
            : base(message)
        {
        }
    }

    public static class ResolutionExtensions
    {
        public static T Get<T>(this IKernel kernel)
        {
            return (T)kernel.Get(typeof(T));
        }
    }
}

namespace Ninject.Syntax
{
    using System;

    public interface IBindingToSyntax<T>
    {
        void ToConstant(T value);
    }

    internal class BindingToSyntax<T> : IBindingToSyntax<T>
    {
        private readonly Action<T> m_Bind;

        public BindingToSyntax(Action<T> bind)
        {
            m_Bind = bind;
        }

        public void ToConstant(T value)
        {
            m_Bind(value);
        }
    }
}
