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
    }
}
