/*
 * Exposes fixed product, version and build identifiers as static read-only strings, plus a parsed
 * build date, all set once when the class is first used.
 */
using System;
using System.Globalization;

namespace Global.Config
{
    /// <summary>Application build information.</summary>
    public static class BuildInfo
    {
        /// <summary>Build data.</summary>
        public static readonly string ProductCulture = "en-US";
        public static readonly string ProductUICulture = "en";
        public static readonly string ProductLocale = "EN";
        public static readonly string ProductVersion = "2.4.4.0";
        public static readonly string ProductVariant = "NortaRiaEnterprise Demo";
        public static readonly string ProductSuffix = "";
        public static readonly string Manufacturer = "CyneRex";
        /// <summary>
        /// Begins with the same number held in PipelineId; the two are separate literals, so they
        /// must be kept in step by hand.
        /// </summary>
        public static readonly string BuildId = "149828.08.12.2025";
        public static readonly string PipelineId = "149828";
        public static readonly string CommitShortSha = "21f91ba1";
        /// <summary>
        /// Parsed month-first with the invariant culture, so the host's culture can't change the
        /// result; a string not matching the format throws during type initialization, making every
        /// member of the class unusable.
        /// </summary>
        public static readonly DateTime BuildDate = DateTime.ParseExact("08.12.2025", "MM.dd.yyyy", CultureInfo.InvariantCulture);
    }
}
