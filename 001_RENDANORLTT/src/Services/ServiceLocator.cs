using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RENDANOR.LTT.Services
{
    /// <summary>
    /// Holds the program's services by their interface. Bootstrap.Init resets and fills the
    /// registrations; Resolve creates a registered class through the constructor whose
    /// parameters it can supply, resolving each parameter's type in turn, e.g.
    /// ErrorService(IDialogService).
    /// </summary>
    public static class ServiceLocator
    {
        private class Registration
        {
            public Type Implementation;
            public bool IsSingleton;
            public object Instance;
        }

        private static readonly object syncLock = new object();
        private static readonly Dictionary<Type, Registration> registrations = new Dictionary<Type, Registration>();

        /// <summary>
        /// Drops every registration and every singleton made so far.
        /// </summary>
        public static void Reset()
        {
            lock (syncLock)
            {
                registrations.Clear();
            }
        }

        /// <summary>
        /// One instance of TImplementation, made on the first Resolve, serves every later call.
        /// </summary>
        public static void RegisterSingleton<TInterface, TImplementation>() where TImplementation : class, TInterface
        {
            Add(typeof(TInterface), typeof(TImplementation), true);
        }

        /// <summary>
        /// Every Resolve makes a new instance of TImplementation.
        /// </summary>
        public static void Register<TInterface, TImplementation>() where TImplementation : class, TInterface
        {
            Add(typeof(TInterface), typeof(TImplementation), false);
        }

        public static T Resolve<T>()
        {
            lock (syncLock)
            {
                return (T)Resolve(typeof(T), new Stack<Type>());
            }
        }

        private static void Add(Type service, Type implementation, bool singleton)
        {
            lock (syncLock)
            {
                registrations[service] = new Registration { Implementation = implementation, IsSingleton = singleton };
            }
        }

        private static object Resolve(Type service, Stack<Type> resolving)
        {
            if (!registrations.TryGetValue(service, out Registration registration))
            {
                throw new InvalidOperationException("No service registered for " + service.FullName);
            }
            if (registration.Instance != null)
            {
                return registration.Instance;
            }
            if (resolving.Contains(service))
            {
                throw new InvalidOperationException("Circular dependency while resolving " + service.FullName);
            }
            resolving.Push(service);
            object instance = Create(registration.Implementation, resolving);
            resolving.Pop();
            if (registration.IsSingleton)
            {
                registration.Instance = instance;
            }
            return instance;
        }

        /// <summary>
        /// Takes the public constructor with the most parameters that are all registered or
        /// optional; an optional parameter whose type is not registered gets its default.
        /// </summary>
        private static object Create(Type implementation, Stack<Type> resolving)
        {
            ConstructorInfo constructor = implementation.GetConstructors()
                .Where(c => c.GetParameters().All(p => registrations.ContainsKey(p.ParameterType) || p.IsOptional))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new InvalidOperationException("No constructor of " + implementation.FullName + " can be served with the registered services");
            }
            object[] arguments = constructor.GetParameters()
                .Select(p => registrations.ContainsKey(p.ParameterType) ? Resolve(p.ParameterType, resolving) : p.DefaultValue)
                .ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
