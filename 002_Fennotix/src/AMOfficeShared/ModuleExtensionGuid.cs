namespace AMOfficeShared
{
    /// <summary>
    /// Guid helpers of the export.
    /// </summary>
    public static class ModuleExtensionGuid
    {
        /// <summary>
        /// The guid as text, or "" for Guid.Empty.
        /// </summary>
        public static string ToEmptyString(this Guid guid)
        {
            return guid == Guid.Empty ? string.Empty : guid.ToString();
        }
    }
}
