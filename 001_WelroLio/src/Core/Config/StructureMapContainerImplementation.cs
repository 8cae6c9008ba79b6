using System;
using System.Collections.Generic;
using System.Linq;
using StructureMap;
using StructureMap.Pipeline;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Type registration and instance retrieval on a StructureMap container. A constructor argument
    /// given to GetInstance is used for each constructor parameter whose type it is assignable to.
    /// </summary>
    public class StructureMapContainerImplementation : IInjectionContainerImplementation
    {
        private readonly IContainer _container;

        /// <summary>
        /// Types registered with an existing object; a later RegisterType for them is ignored, so
        /// every resolve keeps returning that object.
        /// </summary>
        private readonly HashSet<Type> _typesWithSingletonInstance = new HashSet<Type>();

        public StructureMapContainerImplementation() : this(new Container())
        {
        }

        public StructureMapContainerImplementation(IContainer container)
        {
            _container = container;
        }

        public bool IsTypeRegistered<T>()
        {
            return IsTypeRegistered(typeof(T));
        }

        public bool IsTypeRegistered(Type type)
        {
            return _container.Model.HasDefaultImplementationFor(type);
        }

        public bool RegisterType<TResolveFrom, TResolveTo>(bool registerAsSingleton) where TResolveTo : TResolveFrom
        {
            return RegisterType(typeof(TResolveFrom), typeof(TResolveTo), registerAsSingleton);
        }

        /// <summary>
        /// Open generic types map onto open generic types; an interface may map onto another
        /// interface, which is then resolved through its own registration.
        /// </summary>
        public bool RegisterType(Type typeToResolveFrom, Type typeToResolveTo, bool registerAsSingleton)
        {
            lock (_typesWithSingletonInstance)
            {
                if (_typesWithSingletonInstance.Contains(typeToResolveFrom))
                {
                    return false;
                }
            }

            var lifecycle = registerAsSingleton ? Lifecycles.Singleton : null;
            _container.Configure(x =>
            {
                if (typeToResolveTo.IsInterface || typeToResolveTo.IsAbstract)
                {
                    x.For(typeToResolveFrom, lifecycle).Use(new LambdaInstance<object>(
                        "Forwarded to " + typeToResolveTo.Name, context => context.GetInstance(typeToResolveTo)));
                }
                else
                {
                    x.For(typeToResolveFrom, lifecycle).Use(typeToResolveTo);
                }
            });
            return true;
        }

        public void RegisterSingletonInstance<TResolveFrom>(TResolveFrom instance)
        {
            lock (_typesWithSingletonInstance)
            {
                _typesWithSingletonInstance.Add(typeof(TResolveFrom));
            }
            _container.Inject(typeof(TResolveFrom), instance);
        }

        public T GetInstance<T>()
        {
            return _container.GetInstance<T>();
        }

        public T GetInstance<T, TParam>(TParam param1)
        {
            return _container.GetInstance<T>(ArgumentsFor(typeof(T), new ExplicitArguments().Set(param1)));
        }

        public T GetInstance<T, TParam1, TParam2>(TParam1 param1, TParam2 param2)
        {
            return _container.GetInstance<T>(ArgumentsFor(typeof(T), new ExplicitArguments().Set(param1).Set(param2)));
        }

        /// <summary>
        /// StructureMap matches an explicit argument by its declared type only, so each argument is
        /// also set for every constructor parameter type of the built class that it is assignable
        /// to, e.g. a Palette for an IPalette parameter.
        /// </summary>
        private ExplicitArguments ArgumentsFor(Type type, ExplicitArguments args)
        {
            var builtType = type.IsInterface || type.IsAbstract ? _container.Model.DefaultTypeFor(type) : type;
            if (builtType == null)
            {
                return args;
            }

            var givenArgs = args.Defaults.Values.Where(arg => arg != null).ToList();
            foreach (var parameter in builtType.GetConstructors().SelectMany(constructor => constructor.GetParameters()))
            {
                var arg = givenArgs.FirstOrDefault(parameter.ParameterType.IsInstanceOfType);
                if (arg != null && !args.Has(parameter.ParameterType))
                {
                    args.Set(parameter.ParameterType, arg);
                }
            }
            return args;
        }

        public object GetInstance(Type type)
        {
            return _container.GetInstance(type);
        }

        public object GetInstance<TParam>(Type type, TParam param1)
        {
            return _container.GetInstance(type, ArgumentsFor(type, new ExplicitArguments().Set(param1)));
        }

        /// <summary>
        /// Returns default(T) when the type is not registered or its instance cannot be built.
        /// </summary>
        public T TryGetInstance<T>()
        {
            try
            {
                return _container.TryGetInstance<T>();
            }
            catch (StructureMapException)
            {
                return default(T);
            }
        }

        public T TryGetInstance<T, TParam>(TParam param1)
        {
            try
            {
                return _container.TryGetInstance<T>(ArgumentsFor(typeof(T), new ExplicitArguments().Set(param1)));
            }
            catch (StructureMapException)
            {
                return default(T);
            }
        }
    }
}
