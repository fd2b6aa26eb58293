using System.Globalization;
using System.Runtime.CompilerServices;

namespace App.Security
{
    // The numbered look-ups below stand for the product's hidden string table, which this project
    // does not hold. They decode nothing: each hands back the number itself as text.
    namespace ResourceLookup
    {
        internal static class ResourceTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string PccHb0Wiv(int id)
            {
                return id.ToString(CultureInfo.InvariantCulture);
            }

            internal static string GetString(int id) => PccHb0Wiv(id);
        }
    }

    namespace ResourceCatalog
    {
        internal static class AlgorithmFactory
        {
            internal static string PccHb0Wiv(int id) => ResourceLookup.ResourceTable.PccHb0Wiv(id);

            internal static string GetString(int id) => ResourceLookup.ResourceTable.PccHb0Wiv(id);
        }
    }

    // The protection's start-up hooks: they load and decode nothing here.
    namespace EmbeddedResources
    {
        internal static class EmbeddedResourceLoader
        {
            internal static void EnsureRegistered() { }
        }
    }

    namespace Bootstrap
    {
        internal static class StartupInitializer
        {
            internal static void Touch() { }
        }
    }

    internal sealed partial class CacheStore
    {
        internal static object LookupString(int id) => ResourceLookup.ResourceTable.PccHb0Wiv(id);

        internal static object BoxInt(int id) => ResourceLookup.ResourceTable.PccHb0Wiv(id);

        internal static string GetString(int id) => ResourceLookup.ResourceTable.PccHb0Wiv(id);
    }
}
