namespace App.Security
{
    namespace LicenseTypes
    {
        /// <summary>
        /// How a licence is measured. Trial_Days comes first: it is the value Load falls back to.
        /// </summary>
        internal enum LicenseKind
        {
            Trial_Days,
            Runtime_Minutes
        }
    }
}
