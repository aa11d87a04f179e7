namespace CalneDor.Controls.Mvvm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CalneDor.Core;

    /// <summary>
    ///     Simple implementation of IoC container which uses <see cref = "Ioc" /> to handle dependencies.
    /// </summary>
    public sealed class Ioc
    {
        /// <summary>
        ///     Dictionary which represents registered dependencies in explicit mode.
        /// </summary>
        private readonly Dictionary<Type, Type> m_explicitDependencies = new Dictionary<Type, Type>();

        /// <summary>
        ///     Dictionary which represents registered dependencies in implicit mode.
        /// </summary>
        private readonly Dictionary<Type, Func<Object>> m_implicitDependencies = new Dictionary<Type, Func<Object>>();

        /// <summary>
        ///     Dictionary which represents singleton objects.
        /// </summary>
        private readonly Dictionary<Type, Object> m_singletons = new Dictionary<Type, Object>();

        /// <summary>
        ///     Instantiates and returns instance of <see cref = "T" /> type.
        ///     This method uses type constructor for this purpose, or uses <see cref = "Func{T}" />
        ///     which is passed into <see cref = "Register{T}(System.Func{Object})" /> for creating new objects.
        /// </summary>
        /// <typeparam name = "T">Type which should be resolved.</typeparam>
        /// <returns>Instantiated object.</returns>
        /// <exception cref = "InvalidOperationException">
        ///     Thrown in case when type can't be resolved - doesn't have
        ///     matching public constructor and <see cref = "Func{T}" /> isn't registered for this type.
        /// </exception>
        public T GetInstance<T>()
        {
            // The cast assumes the resolved object is a T. An explicit mapping to an unrelated
            // type fails here with InvalidCastException.
            return (T) Resolve(typeof(T));
        }

        /// <summary>
        ///     Registers <see cref = "Func{T}" /> which will create new instances of <see cref = "T" /> type.
        ///     Using <see cref = "Func{T}" /> method has higher priority than explicit registrations and constructors.
        /// </summary>
        /// <typeparam name = "T">Type which should be resolved.</typeparam>
        /// <param name = "factory"><see cref = "Func{T}" /> which will create instances of <see cref = "T" /> type.</param>
        public void Register<T>(Func<Object> factory)
        {
            Checks.CheckNotNull(factory);

            // Dictionary.Add throws on a second registration for the same type instead of
            // replacing the first one.
            m_implicitDependencies.Add(typeof(T), factory);
        }

        /// <summary>
        ///     Registers singleton object. Every call of <see cref = "GetInstance{T}" /> will return passed object.
        ///     Using singleton registration has the highest priority of resolving dependencies.
        /// </summary>
        /// <typeparam name = "T">Type which should be resolved.</typeparam>
        /// <param name = "instance"><see text = "T" /> which will be returned for <see cref = "GetInstance{T}" /> method.</param>
        public void Register<T>(T instance)
        {
            // A second singleton registration for the same T throws, because Dictionary.Add
            // rejects duplicate keys.
            Checks.CheckNotNull(instance);

            m_singletons.Add(typeof(T), instance);
        }

        /// <summary>
        ///     Registers for dependencies. It means that <see cref = "TSource" /> type will be resolved as
        ///     <see cref = "TTarget" />.
        /// </summary>
        /// <typeparam name = "TSource">Type which should be resolved.</typeparam>
        /// <typeparam name = "TTarget">Type which has public constructor or registered <see cref = "Func{T}" /> for it.</typeparam>
        public void Register<TSource, TTarget>()
        {
            Type source = typeof(TSource);
            Type target = typeof(TTarget);

            // Mapping a type to itself is rejected, because the lookup would add nothing.
            Checks.CheckNotEqual(source, target);

            // Only one explicit mapping per source type is allowed; Unregister must be called
            // before remapping it.
            m_explicitDependencies.Add(source, target);
        }

        /// <summary>
        ///     Unregisters explicit registration for passed <see cref = "TSource" /> type.
        /// </summary>
        /// <typeparam name = "TSource">Type for which unregister registration.</typeparam>
        /// <returns><b>true</b> if registration was removed, otherwise - <b>false</b>.</returns>
        public Boolean Unregister<TSource>()
        {
            Type source = typeof(TSource);

            // Only explicit mappings can be removed. Singletons and factories stay registered for
            // the life of the container.
            return m_explicitDependencies.Remove(source);
        }

        /// <summary>
        /// Lookup order is singletons, then factories, then explicit mapping or the type itself,
        /// then a constructor. Cyclic constructor dependencies recurse until the stack overflows.
        /// </summary>
        private Object Resolve(Type type)
        {
            Checks.CheckNotNull(type);

            Object result;

            if (m_singletons.TryGetValue(type, out result))
            {
                return result;
            }

            Func<Object> factory;

            // A factory runs on every resolve, so each call returns whatever the factory builds.
            if (m_implicitDependencies.TryGetValue(type, out factory))
            {
                return factory();
            }

            Type finalType;

            // The mapping is followed only one step. A singleton or factory registered for the
            // target type is used before its constructor.
            if (!m_explicitDependencies.TryGetValue(type, out finalType))
            {
                finalType = type;
            }
            else if (m_singletons.TryGetValue(finalType, out result))
            {
                return result;
            }
            else if (m_implicitDependencies.TryGetValue(finalType, out factory))
            {
                return factory();
            }

            // Only public constructors are returned, and the first one in reflection order is
            // used. With several constructors, which one is picked is not guaranteed.
            var ctor = finalType.GetConstructors().FirstOrDefault();

            if (ctor == null)
            {
                // Interfaces and abstract types with no mapping reach this point, because they
                // have no public constructor.
                var message = String.Format(Strings.IocNoPublicConstructor, finalType.FullName);

                throw new InvalidOperationException(message);
            }

            var parameters = ctor.GetParameters();

            if (!parameters.Any())
            {
                return Activator.CreateInstance(finalType);
            }

            // Each constructor parameter is resolved recursively with the same lookup rules.
            return ctor.Invoke(parameters.Select(ResolveConstructorParameter).ToArray());
        }

        private Object ResolveConstructorParameter(System.Reflection.ParameterInfo info)
        {
            return Resolve(info.ParameterType);
        }
    }
}
