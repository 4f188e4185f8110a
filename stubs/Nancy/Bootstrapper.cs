// Stand-in for Nancy 1.x (Nancy.dll): the bootstrapper with its pipelines (Nancy.Bootstrapper),
// the container that finds the modules and builds them with their services (Nancy.TinyIoc), and
// the engine that answers a request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Nancy.TinyIoc;

namespace Nancy.Bootstrapper
{
    public interface IPipelines
    {
        BeforePipeline BeforeRequest { get; set; }

        AfterPipeline AfterRequest { get; set; }
    }

    /// <summary>
    /// Hooks run in order before the route; the first that answers a response ends the request
    /// with it, and the route is not run.
    /// </summary>
    public class BeforePipeline
    {
        public readonly List<Func<NancyContext, Response>> Items = new List<Func<NancyContext, Response>>();

        public static BeforePipeline operator +(BeforePipeline pipeline, Func<NancyContext, Response> item)
        {
            pipeline.Items.Add(item);
            return pipeline;
        }

        public Response Invoke(NancyContext context)
        {
            foreach (Func<NancyContext, Response> item in Items) {
                Response response = item(context);
                if (response != null) {
                    return response;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Hooks run in order after the response is made; they may change context.Response.
    /// </summary>
    public class AfterPipeline
    {
        public readonly List<Action<NancyContext>> Items = new List<Action<NancyContext>>();

        public static AfterPipeline operator +(AfterPipeline pipeline, Action<NancyContext> item)
        {
            pipeline.Items.Add(item);
            return pipeline;
        }

        public void Invoke(NancyContext context)
        {
            foreach (Action<NancyContext> item in Items) {
                item(context);
            }
        }
    }

    class Pipelines : IPipelines
    {
        public BeforePipeline BeforeRequest { get; set; } = new BeforePipeline();

        public AfterPipeline AfterRequest { get; set; } = new AfterPipeline();
    }

    public interface INancyBootstrapper
    {
        void Initialise();

        INancyEngine GetEngine();
    }

    public interface INancyEngine
    {
        NancyContext HandleRequest(Request request);
    }
}

namespace Nancy
{
    using Nancy.Bootstrapper;

    /// <summary>
    /// Finds the modules in the assemblies that reference Nancy and builds each one with its
    /// services: a constructor parameter of an interface type gets the one class that implements
    /// it, made once. A module whose services cannot be made is left out and named in
    /// SkippedModules.
    /// </summary>
    public class DefaultNancyBootstrapper : INancyBootstrapper
    {
        readonly Pipelines pipelines = new Pipelines();
        TinyIoCContainer container;
        Engine engine;

        public readonly List<string> SkippedModules = new List<string>();

        protected virtual void ApplicationStartup(TinyIoCContainer container, IPipelines pipelines)
        {
        }

        public void Initialise()
        {
            Type[] types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && (a == typeof(NancyModule).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "Nancy")))
                .SelectMany(Types).ToArray();
            container = new TinyIoCContainer(types);
            List<Type> modules = new List<Type>();
            foreach (Type type in types.Where(t => TinyIoCContainer.IsImplementation(t, typeof(NancyModule)))) {
                try
                {
                    container.Resolve(type);
                    modules.Add(type);
                }
                catch (Exception e)
                {
                    SkippedModules.Add(type.FullName + ": " + e.Message);
                }
            }
            ApplicationStartup(container, pipelines);
            engine = new Engine(container, pipelines, modules);
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        public INancyEngine GetEngine()
        {
            return engine;
        }
    }
}

namespace Nancy.TinyIoc
{
    public class TinyIoCContainer
    {
        readonly Type[] types;
        readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();

        public TinyIoCContainer(Type[] types)
        {
            this.types = types;
        }

        public void Register<T>(T instance)
        {
            lock (singletons)
            {
                singletons[typeof(T)] = instance;
            }
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        /// <summary>
        /// An interface or abstract class resolves to the one class of the scanned assemblies that
        /// implements it, made once; a class is made anew through its longest public constructor.
        /// </summary>
        public object Resolve(Type type)
        {
            if (type.IsInterface || type.IsAbstract) {
                lock (singletons)
                {
                    object instance;
                    if (!singletons.TryGetValue(type, out instance)) {
                        Type[] implementations = types.Where(t => IsImplementation(t, type)).ToArray();
                        if (implementations.Length != 1) {
                            throw new InvalidOperationException("Unable to resolve " + type.FullName + ": " + implementations.Length + " implementations");
                        }
                        instance = Construct(implementations[0]);
                        singletons[type] = instance;
                    }
                    return instance;
                }
            }
            return Construct(type);
        }

        /// <summary>
        /// A class that can be made and is a baseType; a class that cannot be loaded (its fields'
        /// types are missing) is none.
        /// </summary>
        internal static bool IsImplementation(Type candidate, Type baseType)
        {
            try
            {
                return candidate.IsClass && !candidate.IsAbstract && baseType.IsAssignableFrom(candidate);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        object Construct(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null) {
                throw new InvalidOperationException("Unable to resolve " + type.FullName + ": no public constructor");
            }
            object[] arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
