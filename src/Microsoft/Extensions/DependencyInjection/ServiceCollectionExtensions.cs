/*
 * Registers upstream integration implementations with the dependency-injection container, with one
 * pair of extension methods per upstream interface. Each method first records the implementation
 * type in a shared static collection on ServiceProviderExtensions, skipping a type that is already
 * there, and then binds the interface to that type with scoped lifetime through TryAddScoped. In
 * the generic overload, the constraint checks the type at compile time. The Type overload checks
 * assignability at run time and throws NotSupportedException before it touches the collection or
 * the container. Because TryAddScoped keeps an existing binding, the container resolves the first
 * implementation registered, while the collection keeps every distinct type in call order.
 */
using System;
using VelraTro.Security;
using VelraTro.Security.Upstream;
using Microsoft.Extensions.DependencyInjection.Extensions;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Every method returns the IServiceCollection it was given, so calls can be chained. None of
    /// them removes or replaces an earlier descriptor or collection entry.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// These static readonly interface types are built once. Each serves as the service key
        /// given to TryAddScoped and as the reference type that the matching Type overload tests
        /// with IsAssignableFrom.
        /// </summary>
        private static readonly Type RealNameServiceBaseType = typeof(IUpstreamRealNameService);

        private static readonly Type ParkBaseType = typeof(IUpstreamParkService);

        private static readonly Type TowerBaseType = typeof(IUpstreamTowerService);

        private static readonly Type LifterBaseType = typeof(IUpstreamLifterService);

        private static readonly Type AIBaseType = typeof(IUpstreamAIService);

        private static readonly Type EnvironmentBaseType = typeof(IUpstreamEnvironmentService);

        private static readonly Type PowerBaseType = typeof(IUpstreamPowerService);

        private static readonly Type ElectricmeterBaseType = typeof(IUpstreamElectricmeterService);

        private static readonly Type WatermeterBaseType = typeof(IUpstreamWatermeterService);

        private static readonly Type ScrewNutBaseType = typeof(IUpstreamScrewNutService);

        private static readonly Type WastewaterBaseType = typeof(IUpstreamWastewaterService);

        private static readonly Type HealthBaseType = typeof(IUpstreamHealthService);

        private static readonly Type FuelCnsmBaseType = typeof(IUpstreamFuelCnsmService);

        /// <summary>
        /// Of all the registration pairs, only the real-name pair adds a second service as well as
        /// the scoped binding: the transient IRealNameSubscribeService.
        /// </summary>
        public static IServiceCollection AddRealNameService<TService>(this IServiceCollection services) where TService : IUpstreamRealNameService
        {
            // Here typeof(TService) is the closed implementation type chosen by the caller, and it
            // becomes both the collection entry and the implementation type of the binding.
            var type = typeof(TService);
            // Exists compares Type objects with ==, so a second call with the same TService leaves
            // a single entry. Two different implementations both stay, in the order they were
            // added.
            if (!ServiceProviderExtensions.RealNameServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.RealNameServiceBaseTypes.Add(type);
            // TryAddScoped does nothing when IUpstreamRealNameService already has a descriptor.
            // For example, after AddRealNameService<A>() and then AddRealNameService<B>(), the
            // collection holds A and B, but resolving the interface returns A.
            services.TryAddScoped(RealNameServiceBaseType, type);
            // Transient lifetime gives each resolution a new RealNameSubscribeService. The TryAdd
            // form keeps this to one descriptor however many real-name implementations are added.
            services.TryAddTransient<IRealNameSubscribeService, RealNameSubscribeService>();
            return services;
        }

        /// <summary>
        /// This is the run-time form, for implementation types that are only available as Type
        /// values. Once the type passes the check, it follows the same three steps as the generic
        /// overload.
        /// </summary>
        public static IServiceCollection AddRealNameService(this IServiceCollection services, Type type)
        {
            // IsAssignableFrom also accepts the interface type itself. For a null type it returns
            // false, and type.FullName then throws NullReferenceException while the message is built.
            if (RealNameServiceBaseType.IsAssignableFrom(type))
            {
                // This line is only reached after the assignability check passes, so a rejected
                // type never enters RealNameServiceBaseTypes and never reaches the container.
                if (!ServiceProviderExtensions.RealNameServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.RealNameServiceBaseTypes.Add(type);
                services.TryAddScoped(RealNameServiceBaseType, type);
                // This is registered on the Type path too, so both real-name overloads leave the
                // container in the same state.
                services.TryAddTransient<IRealNameSubscribeService, RealNameSubscribeService>();
                return services;
            }

            // The message is in Chinese. It says the given type is not a subclass of the interface
            // and names both types by FullName.
            throw new NotSupportedException($@"类型 {type.FullName} 非 {RealNameServiceBaseType.FullName} 的子类");
        }

        /// <summary>
        /// Park registration has no companion service. It only records the type and binds
        /// IUpstreamParkService as scoped, which gives one instance per DI scope.
        /// </summary>
        public static IServiceCollection AddParkService<TService>(this IServiceCollection services) where TService : IUpstreamParkService
        {
            var type = typeof(TService);
            if (!ServiceProviderExtensions.ParkServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.ParkServiceBaseTypes.Add(type);
            // The collection update on the line above still happens when this TryAddScoped is
            // ignored because an earlier park implementation is already bound.
            services.TryAddScoped(ParkBaseType, type);
            return services;
        }

        public static IServiceCollection AddParkService(this IServiceCollection services, Type type)
        {
            // The check passes for any class that implements IUpstreamParkService, whether
            // directly or through a base class.
            if (ParkBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.ParkServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.ParkServiceBaseTypes.Add(type);
                services.TryAddScoped(ParkBaseType, type);
                return services;
            }

            // This throw is reached for any type not assignable to IUpstreamParkService, such as a
            // class that only implements IUpstreamTowerService. Neither the collection nor the
            // container changes.
            throw new NotSupportedException($@"类型 {type.FullName} 非 {ParkBaseType.FullName} 的子类");
        }

        /// <summary>
        /// The constraint only requires IUpstreamLifterService, so any implementation qualifies,
        /// including a subclass of the abstract BaseLifterService.
        /// </summary>
        public static IServiceCollection AddLifterService<TService>(this IServiceCollection services) where TService : IUpstreamLifterService
        {
            var type = typeof(TService);
            if (!ServiceProviderExtensions.LifterServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.LifterServiceBaseTypes.Add(type);
            // With scoped lifetime, the bound class is created once per DI scope and disposed with
            // that scope if it implements IDisposable.
            services.TryAddScoped(LifterBaseType, type);
            return services;
        }

        public static IServiceCollection AddLifterService(this IServiceCollection services, Type type)
        {
            // This is the same rule as the generic constraint, moved to run time, so a Type
            // obtained by reflection can be passed here.
            if (LifterBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.LifterServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.LifterServiceBaseTypes.Add(type);
                services.TryAddScoped(LifterBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {LifterBaseType.FullName} 的子类");
        }

        /// <summary>
        /// Tower and lifter registrations use separate collections and keys, so binding one never
        /// blocks TryAddScoped for the other.
        /// </summary>
        public static IServiceCollection AddTowerService<TService>(this IServiceCollection services) where TService : IUpstreamTowerService
        {
            var type = typeof(TService);
            if (!ServiceProviderExtensions.TowerServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.TowerServiceBaseTypes.Add(type);
            // Only the first tower implementation added is bound. Any later one is kept in
            // TowerServiceBaseTypes alone.
            services.TryAddScoped(TowerBaseType, type);
            return services;
        }

        public static IServiceCollection AddTowerService(this IServiceCollection services, Type type)
        {
            // When the check fails, control skips the block and falls through to the throw below.
            if (TowerBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.TowerServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.TowerServiceBaseTypes.Add(type);
                services.TryAddScoped(TowerBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {TowerBaseType.FullName} 的子类");
        }

        /// <summary>
        /// BaseAIService is a concrete class that implements IUpstreamAIService, so it satisfies
        /// this constraint.
        /// </summary>
        public static IServiceCollection AddAIService<TService>(this IServiceCollection services) where TService : IUpstreamAIService
        {
            var type = typeof(TService);
            if (!ServiceProviderExtensions.AIServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.AIServiceBaseTypes.Add(type);
            // Once an earlier call has bound IUpstreamAIService, later AI types are recorded but
            // not bound.
            services.TryAddScoped(AIBaseType, type);
            return services;
        }

        public static IServiceCollection AddAIService(this IServiceCollection services, Type type)
        {
            // The check is made against the interface, not against BaseAIService, so an
            // implementation that does not derive from that base is also accepted.
            if (AIBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.AIServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.AIServiceBaseTypes.Add(type);
                services.TryAddScoped(AIBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {AIBaseType.FullName} 的子类");
        }

        /// <summary>
        /// The constraint sits on its own line here, but the rule is the same as in the other
        /// generic overloads: TService must implement the interface it is bound under.
        /// </summary>
        public static IServiceCollection AddEnvironmentService<TService>(this IServiceCollection services)
            where TService : IUpstreamEnvironmentService
        {
            var type = typeof(TService);
            // The duplicate check scans EnvironmentServiceBaseTypes item by item, so its cost
            // grows with the number of environment types registered.
            if (!ServiceProviderExtensions.EnvironmentServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.EnvironmentServiceBaseTypes.Add(type);
            services.TryAddScoped(EnvironmentBaseType, type);
            return services;
        }

        public static IServiceCollection AddEnvironmentService(this IServiceCollection services, Type type)
        {
            if (EnvironmentBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.EnvironmentServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.EnvironmentServiceBaseTypes.Add(type);
                // Registration happens only inside the passing branch. There is no partial state
                // for a type that fails.
                services.TryAddScoped(EnvironmentBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {EnvironmentBaseType.FullName} 的子类");
        }

        /// <summary>
        /// Power registration follows the shared pattern: record once, bind scoped once, return the
        /// collection.
        /// </summary>
        public static IServiceCollection AddPowerService<TService>(this IServiceCollection services)
            where TService : IUpstreamPowerService
        {
            var type = typeof(TService);
            if (!ServiceProviderExtensions.PowerServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.PowerServiceBaseTypes.Add(type);
            services.TryAddScoped(PowerBaseType, type);
            return services;
        }

        public static IServiceCollection AddPowerService(this IServiceCollection services, Type type)
        {
            // A class that implements several upstream interfaces can pass this check and also be
            // registered again under other interfaces through their own overloads.
            if (PowerBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.PowerServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.PowerServiceBaseTypes.Add(type);
                services.TryAddScoped(PowerBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {PowerBaseType.FullName} 的子类");
        }

        /// <summary>
        /// BaseElectricmeterService is concrete and implements IUpstreamElectricmeterService, so it
        /// can be given as TService.
        /// </summary>
        public static IServiceCollection AddElectricmeterService<TService>(this IServiceCollection services)
            where TService : IUpstreamElectricmeterService
        {
            var type = typeof(TService);
            if (!ServiceProviderExtensions.ElectricmeterServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.ElectricmeterServiceBaseTypes.Add(type);
            services.TryAddScoped(ElectricmeterBaseType, type);
            return services;
        }

        public static IServiceCollection AddElectricmeterService(this IServiceCollection services, Type type)
        {
            // The Type overloads cannot rely on a generic constraint, so this IsAssignableFrom
            // call is the only guard on this path.
            if (ElectricmeterBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.ElectricmeterServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.ElectricmeterServiceBaseTypes.Add(type);
                services.TryAddScoped(ElectricmeterBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {ElectricmeterBaseType.FullName} 的子类");
        }

        public static IServiceCollection AddWatermeterService<TService>(this IServiceCollection services)
            where TService : IUpstreamWatermeterService
        {
            var type = typeof(TService);
            if (!ServiceProviderExtensions.WatermeterServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.WatermeterServiceBaseTypes.Add(type);
            // Binding under WatermeterBaseType means consumers resolve IUpstreamWatermeterService
            // and receive the first type registered.
            services.TryAddScoped(WatermeterBaseType, type);
            return services;
        }

        public static IServiceCollection AddWatermeterService(this IServiceCollection services, Type type)
        {
            if (WatermeterBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.WatermeterServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.WatermeterServiceBaseTypes.Add(type);
                services.TryAddScoped(WatermeterBaseType, type);
                return services;
            }

            // The message states which type was rejected and which interface it failed to
            // implement.
            throw new NotSupportedException($@"类型 {type.FullName} 非 {WatermeterBaseType.FullName} 的子类");
        }

        /// <summary>
        /// Screw nut registration. Its generic constraint matches the interface it is bound under.
        /// </summary>
        public static IServiceCollection AddScrewNutService<TService>(this IServiceCollection services)
            where TService : IUpstreamScrewNutService
        {
            var type = typeof(TService);
            // As in every pair, the collection entry is written before the binding is attempted,
            // whether or not that binding takes effect.
            if (!ServiceProviderExtensions.ScrewNutServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.ScrewNutServiceBaseTypes.Add(type);
            services.TryAddScoped(ScrewNutBaseType, type);
            return services;
        }

        /// <summary>
        /// The runtime overload checks against IUpstreamScrewNutService, the same interface as the
        /// generic overload.
        /// </summary>
        public static IServiceCollection AddScrewNutService(this IServiceCollection services, Type type)
        {
            if (ScrewNutBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.ScrewNutServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.ScrewNutServiceBaseTypes.Add(type);
                // The scoped binding, made with the same key as in the generic overload, means
                // mixing both overloads still yields a single descriptor.
                services.TryAddScoped(ScrewNutBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {ScrewNutBaseType.FullName} 的子类");
        }

        /// <summary>
        /// The constraint is IUpstreamWastewaterService, the same interface the binding is made under.
        /// </summary>
        public static IServiceCollection AddWastewaterService<TService>(this IServiceCollection services)
            where TService : IUpstreamWastewaterService
        {
            var type = typeof(TService);
            // WastewaterServiceBaseTypes gains the type even when an earlier wastewater
            // implementation already owns the binding.
            if (!ServiceProviderExtensions.WastewaterServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.WastewaterServiceBaseTypes.Add(type);
            services.TryAddScoped(WastewaterBaseType, type);
            return services;
        }

        public static IServiceCollection AddWastewaterService(this IServiceCollection services, Type type)
        {
            // The check fails for unrelated types, and the method then throws instead of returning
            // the collection.
            if (WastewaterBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.WastewaterServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.WastewaterServiceBaseTypes.Add(type);
                services.TryAddScoped(WastewaterBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {WastewaterBaseType.FullName} 的子类");
        }

        /// <summary>
        /// The constraint is IUpstreamHealthService, the same interface the binding is made under.
        /// </summary>
        public static IServiceCollection AddHealthService<TService>(this IServiceCollection services)
            where TService : IUpstreamHealthService
        {
            var type = typeof(TService);
            if (!ServiceProviderExtensions.HealthServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.HealthServiceBaseTypes.Add(type);
            // HealthBaseType is the service key, so resolving IUpstreamHealthService yields the
            // first health type registered.
            services.TryAddScoped(HealthBaseType, type);
            return services;
        }

        public static IServiceCollection AddHealthService(this IServiceCollection services, Type type)
        {
            // Health types that pass are recorded and bound exactly as in the generic form just
            // above.
            if (HealthBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.HealthServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.HealthServiceBaseTypes.Add(type);
                services.TryAddScoped(HealthBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {HealthBaseType.FullName} 的子类");
        }

        /// <summary>
        /// The constraint is IUpstreamFuelCnsmService, the same interface the binding is made under.
        /// </summary>
        public static IServiceCollection AddFuelCnsmService<TService>(this IServiceCollection services)
            where TService : IUpstreamFuelCnsmService
        {
            var type = typeof(TService);
            if (!ServiceProviderExtensions.FuelCnsmServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.FuelCnsmServiceBaseTypes.Add(type);
            // TryAddScoped here leaves any existing IUpstreamFuelCnsmService descriptor untouched.
            services.TryAddScoped(FuelCnsmBaseType, type);
            return services;
        }

        public static IServiceCollection AddFuelCnsmService(this IServiceCollection services, Type type)
        {
            // The Type overloads and their generic counterparts share both the collection and the
            // key, so the collection's duplicate check covers mixed use of the two.
            if (FuelCnsmBaseType.IsAssignableFrom(type))
            {
                if (!ServiceProviderExtensions.FuelCnsmServiceBaseTypes.Exists(t => t == type)) ServiceProviderExtensions.FuelCnsmServiceBaseTypes.Add(type);
                services.TryAddScoped(FuelCnsmBaseType, type);
                return services;
            }

            throw new NotSupportedException($@"类型 {type.FullName} 非 {FuelCnsmBaseType.FullName} 的子类");
        }
    }
}
