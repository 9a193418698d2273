/*
 * Resolves upstream integration services by provider name. Thirteen static type lists, one per
 * service kind, hold candidate implementation types, and each matching extension method on
 * IServiceProvider scans its own list. It takes the first type whose ProviderAttribute name equals
 * the requested name, ignoring case, then asks ActivatorUtilities for an instance: the registered
 * service of that type if there is one, otherwise a new object built with constructor arguments
 * from the provider. The lists start empty, so every method returns null until types have been
 * added to its list.
 */
using VelraTro.Security;
using VelraTro.Security.Model;
using VelraTro.CAP;
using VelraTro.Security.Upstream;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace System
{
    /// <summary>
    /// The class sits in the System namespace, so these extension methods are visible on any
    /// IServiceProvider without an extra using directive.
    /// </summary>
    public static class ServiceProviderExtensions
    {
        /// <summary>
        /// Candidate types for GetRealNameService. Readonly fixes only the list reference, not its
        /// contents, so other code in the assembly can still add types. Insertion order matters
        /// because lookups stop at the first match.
        /// </summary>
        internal static readonly List<Type> RealNameServiceBaseTypes = new List<Type>();
        /// <summary>
        /// Types added here are found only by GetParkService, not by the other getters, even if
        /// their provider name matches.
        /// </summary>
        internal static readonly List<Type> ParkServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> TowerServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> LifterServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> AIServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> EnvironmentServiceBaseTypes = new List<Type>();
        /// <summary>
        /// As with the other lists, the same type may appear in several lists if it serves more
        /// than one kind of data, and each getter casts to its own interface.
        /// </summary>
        internal static readonly List<Type> PowerServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> ElectricmeterServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> WatermeterServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> ScrewNutServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> WastewaterServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> HealthServiceBaseTypes = new List<Type>();
        internal static readonly List<Type> FuelCnsmServiceBaseTypes = new List<Type>();

        /// <summary>
        /// 获取实名认证服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static BaseRealNameService GetRealNameService(this IServiceProvider provider, string providerName)
        {
            // FirstOrDefault walks the list in insertion order. If two listed types share a
            // provider name, the earlier one always wins and the later one is never returned.
            Type type = RealNameServiceBaseTypes.FirstOrDefault(t =>
            {
                // A listed type without ProviderAttribute is skipped rather than treated as a
                // default provider.
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                // The match is case-insensitive ordinal: a request for "alpha" matches an
                // attribute named "Alpha" but not "alpha2". A null providerName never equals a
                // non-null string, so it matches nothing and the method returns null.
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // GetServiceOrCreateInstance returns the container's instance when the type itself is
            // registered, so that registration's lifetime applies. Otherwise it constructs a new
            // object on every call, filling constructor parameters from the provider, and throws
            // if one cannot be resolved. The cast throws InvalidCastException if the listed type
            // does not derive from BaseRealNameService.
            if (type != null)
                return (BaseRealNameService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取楼宇园区服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamParkService GetParkService(this IServiceProvider provider, string providerName)
        {
            // Same lookup as GetRealNameService, over ParkServiceBaseTypes only.
            Type type = ParkServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // The cast requires the found type to implement IUpstreamParkService. A null result
            // means no listed type carries the requested name, so callers must check for null
            // before use.
            if (type != null)
                return (IUpstreamParkService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取塔吊服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamTowerService GetTowerService(this IServiceProvider provider, string providerName)
        {
            // Scans TowerServiceBaseTypes. With an empty list the predicate never runs and type
            // stays null.
            Type type = TowerServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // An unregistered type is created anew on each call, so state kept in its fields is
            // not shared between two calls with the same providerName.
            if (type != null)
                return (IUpstreamTowerService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取升降机服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamLifterService GetLifterService(this IServiceProvider provider, string providerName)
        {
            // Lifter lookup. Only the attribute name decides the match; the type's own name plays
            // no part.
            Type type = LifterServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // Returns null rather than throwing when nothing matches, unlike the cast, which
            // throws when the match has the wrong type.
            if (type != null)
                return (IUpstreamLifterService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取AI视频服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamAIService GetAIService(this IServiceProvider provider, string providerName)
        {
            // AI service lookup with the same first-match, case-insensitive rule.
            Type type = AIServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // The instance comes from the provider passed in, so a scoped provider yields scoped
            // dependencies for the constructed service.
            if (type != null)
                return (IUpstreamAIService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取环境服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamEnvironmentService GetEnvironmentService(this IServiceProvider provider, string providerName)
        {
            // Environment lookup over EnvironmentServiceBaseTypes.
            Type type = EnvironmentServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // Cast to IUpstreamEnvironmentService; an unmatched name gives null.
            if (type != null)
                return (IUpstreamEnvironmentService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取用电服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamPowerService GetPowerService(this IServiceProvider provider, string providerName)
        {
            // Power lookup. Reflection reads the attribute on every call, so the cost grows with
            // the list length.
            Type type = PowerServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // Casts the resolved or created instance to IUpstreamPowerService.
            if (type != null)
                return (IUpstreamPowerService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取塔吊电表服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamElectricmeterService GetElectricmeterService(this IServiceProvider provider, string providerName)
        {
            // Electricity meter lookup, kept separate from the power list, so the same provider
            // name can map to different types in each list.
            Type type = ElectricmeterServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // Null when no type in ElectricmeterServiceBaseTypes carries the name.
            if (type != null)
                return (IUpstreamElectricmeterService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取塔吊水表服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamWatermeterService GetWatermeterService(this IServiceProvider provider, string providerName)
        {
            // Water meter lookup over WatermeterServiceBaseTypes.
            Type type = WatermeterServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // Casts to IUpstreamWatermeterService; a type lacking that interface throws here.
            if (type != null)
                return (IUpstreamWatermeterService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取螺母服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamScrewNutService GetScrewNutService(this IServiceProvider provider, string providerName)
        {
            // Screw nut lookup with the same rule: first listed type whose attribute name matches,
            // ignoring case.
            Type type = ScrewNutServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // Resolved from the container when registered, otherwise constructed with injected
            // arguments.
            if (type != null)
                return (IUpstreamScrewNutService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取污水井服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamWastewaterService GetWastewaterService(this IServiceProvider provider, string providerName)
        {
            // Wastewater lookup over WastewaterServiceBaseTypes.
            Type type = WastewaterServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // Returns null for an empty list or an unknown name.
            if (type != null)
                return (IUpstreamWastewaterService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取职业健康服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamHealthService GetHealthService(this IServiceProvider provider, string providerName)
        {
            // Occupational health lookup over HealthServiceBaseTypes.
            Type type = HealthServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // Cast to IUpstreamHealthService after resolving or creating the instance.
            if (type != null)
                return (IUpstreamHealthService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }

        /// <summary>
        /// 获取油耗服务提供者
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IUpstreamFuelCnsmService GetFuelCnsmService(this IServiceProvider provider, string providerName)
        {
            // Fuel consumption lookup, the last of the thirteen getters, all of which follow the
            // same pattern.
            Type type = FuelCnsmServiceBaseTypes.FirstOrDefault(t =>
            {
                var attr = t.GetCustomAttribute<ProviderAttribute>();
                if (attr is null || !attr.Name.Equals(providerName, StringComparison.OrdinalIgnoreCase))
                    return false;

                return true;
            });

            // As in every getter, a missing match yields null and a mismatched type throws on the
            // cast.
            if (type != null)
                return (IUpstreamFuelCnsmService)ActivatorUtilities.GetServiceOrCreateInstance(provider, type);
            else
                return null;
        }
    }
}
