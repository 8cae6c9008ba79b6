using System;
using StructureMap;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Class which stores and provides access to the static instance of the dependency injection container 
    /// </summary>
    public static class InjectionContainerHolder
    {
        /// <summary>
        /// Set by the InjectionContainer constructor; null until a container exists.
        /// </summary>
        public static IInjectionContainer Container { get; set; }

        /// <summary>
        /// Returns default(T), e.g. null for a reference type, when no container has been set yet,
        /// instead of throwing.
        /// </summary>
        public static T GetInstance<T>()
        {
            if (Container != null)
            {
                return Container.GetInstance<T>();
            }

            return default(T);
        }

        public static T GetInstance<T, TParam>(TParam param1)
        {
            if (Container != null)
            {
                return Container.GetInstance<T, TParam>(param1);
            }

            return default(T);
        }

        /// <summary>
        /// Resolves T, giving its constructor one argument matched by type.
        /// </summary>
        public static T GetInstanceWith<T, TWith>(TWith arg)
        {
            return GetInstance<T, TWith>(arg);
        }

        /// <summary>
        /// Resolves T, giving its constructor two arguments matched by type.
        /// </summary>
        public static T GetInstanceWith<T, TWith1, TWith2>(TWith1 arg1, TWith2 arg2)
        {
            if (Container != null)
            {
                return Container.GetInstance<T, TWith1, TWith2>(arg1, arg2);
            }

            return default(T);
        }

        public static object GetInstance(Type type)
        {
            return Container != null ? Container.GetInstance(type) : null;
        }

        public static T TryGetInstance<T>()
        {
            return Container != null ? Container.TryGetInstance<T>() : default(T);
        }

        /// <summary>
        /// Starts giving a constructor argument by its parameter name, e.g.
        /// With("fileType").EqualTo(fileType).With(palette).GetInstance&lt;T&gt;().
        /// </summary>
        public static IExplicitProperty With(string argName)
        {
            return Container.GetInstance<IContainer>().With(argName);
        }
    }
}
