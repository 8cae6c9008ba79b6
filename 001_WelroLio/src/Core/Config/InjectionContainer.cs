/*
 * Puts assembly scanning in front of an IInjectionContainerImplementation and passes all
 * registration and resolution calls straight to it. RegisterAssembly runs every type of an
 * assembly through injection conventions, which are InjectionViewConvention by default. The
 * conventions register types with the implementation and may queue types, which are then resolved
 * right away when UseTypeAutoInstantiation is on. A dictionary, guarded by a static lock, records
 * which assemblies have been scanned so that each one is scanned at most once per container. On
 * construction the container registers itself as the IInjectionContainer singleton and stores
 * itself in InjectionContainerHolder.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace WelroLio.Core.Config
{
	/// <summary>
	/// Class the provides methods for
	/// 1) registering object types with the injection container (also known as type resolution)
	/// 2) getting instances of objects based on previously registered type resolution info.
	/// </summary>
	[InjectedSingleton]
	public class InjectionContainer : InjectionLoggingBase, IInjectionContainer
	{
		/// <summary>
		/// Static, so one lock serializes scans and singleton-instance registration across every
		/// InjectionContainer in the process. Monitor locks are re-entrant, so a type built during
		/// a scan can call RegisterSingletonInstance on the same thread without deadlocking.
		/// </summary>
		private static readonly object _syncRoot = new object();
		private readonly IInjectionContainerImplementation _injectionContainerImplementation;
		private readonly IInjectionConvention _defaultConvention;
		/// <summary>
		/// Maps each assembly seen by RegisterAssembly to whether its scan finished: false while
		/// scanning, true afterwards. If a convention or an auto-instantiated constructor throws,
		/// the entry stays false and a later call scans again.
		/// </summary>
		private readonly Dictionary<Assembly, bool> _assembliesToScanForMetadata;
		
		public InjectionContainer(IInjectionContainerImplementation injectionContainerImplementation)
		{
			_injectionContainerImplementation = injectionContainerImplementation;
			_defaultConvention = new InjectionViewConvention();
			_assembliesToScanForMetadata = new Dictionary<Assembly, bool>();
			// The injection container and type registry are always supported;
			// this allows one to reference it from anywhere the container may be referenced.
            RegisterSingletonInstance((IInjectionContainer)this);
            // Turn this off before registering assemblies to keep the types that conventions queue
            // from being resolved during the scan.
            UseTypeAutoInstantiation = true;

            // Store a static reference to this object, in case it's ever necessary to get a container where otherwise there is none
            InjectionContainerHolder.Container = this;
        }

        public bool UseTypeAutoInstantiation { get; set; }

        #region Assembly Scanning for Injection Metadata

        public bool RegisterAssembly(Assembly assembly, params IInjectionConvention[] injectionConventions)
		{
			// A null or empty array falls back to the single default convention. Conventions that
			// are passed in replace the default rather than adding to it.
			if (injectionConventions == null || injectionConventions.Length == 0)
			{
				injectionConventions = new[] { _defaultConvention };
			}

			lock (_syncRoot)
			{
				// Make sure we haven't already registered this assembly
				bool alreadyScannedForMetadata;
				// For a new assembly TryGetValue leaves alreadyScannedForMetadata false, so the
				// first call falls through to the scan.
				if (!_assembliesToScanForMetadata.TryGetValue(assembly, out alreadyScannedForMetadata))
				{
					// Add it
					_assembliesToScanForMetadata.Add(assembly, false);
				}

				var assemblyName = assembly.GetName().Name;
				if (alreadyScannedForMetadata)
				{
					LogDebugFormat("Assembly [{0}] has already been scanned for DI metadata.", assemblyName);
					// Returning false lets callers such as PluginLoader tell a repeat call from a
					// fresh scan and skip their follow-up work.
					return false;
				}
				
				// Scan the assembly for injection metadata
				LogDebugFormat("Scanning assembly [{0}] for DI metadata", assemblyName);

				// This runs while the lock is held, so the constructors of auto-instantiated types
				// also run under it.
				ProcessTypesInAssembly(assembly, injectionConventions);

				// Log that we've scanned this assembly for metadata
				_assembliesToScanForMetadata[assembly] = true;
			}
			return true;
		}

		/// <summary>
		/// Every type is offered to every convention in turn, and all conventions append to one
		/// shared list. That list is resolved only after all types are processed, so a queued type
		/// can depend on a registration made for a type that comes later.
		/// </summary>
		private void ProcessTypesInAssembly(Assembly assembly, IList<IInjectionConvention> injectionConventions)
		{
			var typesToScan = GetTypesInAssembly(assembly);
			// A null here means a ReflectionTypeLoadException was logged. RegisterAssembly still
			// marks the assembly as scanned, so it is not retried.
			if (typesToScan == null)
			{
				// error; bail
				return;
			}

			var typesToInstantiate = new List<Type>();
			foreach (var typeToScan in typesToScan)
			{
				foreach (var injectionConvention in injectionConventions)
				{
					injectionConvention.ProcessType(typeToScan, _injectionContainerImplementation, typesToInstantiate);
				}
			}

			CreateAutoInstances(typesToInstantiate);
		}

		/// <summary>
		/// Only ReflectionTypeLoadException is caught: it is logged, each loader exception is
		/// logged with its index, and null is returned. Any other exception propagates to
		/// RegisterAssembly.
		/// </summary>
		private IEnumerable<Type> GetTypesInAssembly(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException rtle)
			{
				LogErrorFormat("Encountered error loading types from assembly (see below for loader exceptions):{0}{1}", Environment.NewLine, rtle);
				for (var i = 0; i < rtle.LoaderExceptions.Length; i++)
				{
					var loaderException = rtle.LoaderExceptions[i];

					LogErrorFormat("Loader exception #{0}:{1}{2}", i, Environment.NewLine, loaderException);
				}
				return null;
			}
		}

		/// <summary>
		/// Resolves each queued type and drops the result, so only the constructor's side effects
		/// remain. A type queued twice is resolved twice.
		/// </summary>
		private void CreateAutoInstances(IEnumerable<Type> typesToInstantiate)
		{
			if (!UseTypeAutoInstantiation)
			{
				return;
			}

			foreach (var typeToInstantiate in typesToInstantiate)
			{
				_injectionContainerImplementation.GetInstance(typeToInstantiate);
			}
		}

		public void RegisterContainingAssembly()
		{
			// Uses the type that declares this method, so this is always the assembly containing
			// InjectionContainer, whoever the caller is. The result of the scan is ignored.
			var thisAssembly = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Assembly;
			var thisAssemblyName = thisAssembly.GetName().Name;
			LogDebugFormat("Registering containing assembly [{0}]", thisAssemblyName);
			RegisterAssembly(thisAssembly);
		}

		/// <summary>
		/// GetCallingAssembly is evaluated inside this method, so it yields the assembly of the
		/// code that called RegisterCallingAssembly.
		/// </summary>
		public bool RegisterCallingAssembly(params IInjectionConvention[] injectionConventions)
		{
			return RegisterAssembly(Assembly.GetCallingAssembly(), injectionConventions);
		}

		#endregion // Scanning for Injection Metadata

		#region IInjectionTypeRegistry implementation (via base implementation class)

		/// <summary>
		/// The members below pass straight through to the implementation without locking. Only
		/// RegisterSingletonInstance takes the shared lock, so it cannot interleave with a scan
		/// that is in progress.
		/// </summary>
		public bool IsTypeRegistered<T>()
		{
			return _injectionContainerImplementation.IsTypeRegistered<T>();
		}

		public bool IsTypeRegistered(Type type)
		{
			return _injectionContainerImplementation.IsTypeRegistered(type);
		}

		public bool RegisterType<TResolveFrom, TResolveTo>(bool registerAsSingleton) where TResolveTo : TResolveFrom
		{
			return _injectionContainerImplementation.RegisterType<TResolveFrom, TResolveTo>(registerAsSingleton);
		}

		public bool RegisterType(Type typeToResolveFrom, Type typeToResolveTo, bool registerAsSingleton)
		{
			return _injectionContainerImplementation.RegisterType(typeToResolveFrom, typeToResolveTo, registerAsSingleton);
		}

		public void RegisterSingletonInstance<TResolveFrom>(TResolveFrom instance)
		{
			lock (_syncRoot)
			{
				_injectionContainerImplementation.RegisterSingletonInstance(instance);
			}
		}

		#endregion // IInjectionTypeRegistry impl

		#region IInjectionContainerBase impl

		public T GetInstance<T>()
		{
			return _injectionContainerImplementation.GetInstance<T>();
		}

		public T GetInstance<T, TParam>(TParam param1)
		{
			return _injectionContainerImplementation.GetInstance<T, TParam>(param1);
		}

		public T GetInstance<T, TParam1, TParam2>(TParam1 param1, TParam2 param2)
		{
			return _injectionContainerImplementation.GetInstance<T, TParam1, TParam2>(param1, param2);
		}

		public object GetInstance(Type type)
		{
			return _injectionContainerImplementation.GetInstance(type);
		}

        public object GetInstance<TParam>(Type type, TParam param1)
        {
            return _injectionContainerImplementation.GetInstance(type, param1);
        }

        public override T TryGetInstance<T>()
		{
			return _injectionContainerImplementation.TryGetInstance<T>();
        }

        public T TryGetInstance<T, TParam>(TParam param1)
        {
            return _injectionContainerImplementation.TryGetInstance<T, TParam>(param1);
        }
        #endregion // IInjectionContainerBase impl
    }
}
