using System;

namespace App.Security
{
    namespace Metadata.Resolution
    {
        internal static class MetadataResolver
        {
            /// <summary>
            /// Resolves a type token through this assembly's own module. A token that names no
            /// type here throws, as a wrong handle would.
            /// </summary>
            internal static RuntimeTypeHandle GetTypeHandle(int token)
            {
                return typeof(CacheStore).Module.ModuleHandle.ResolveTypeHandle(token);
            }
        }
    }
}
