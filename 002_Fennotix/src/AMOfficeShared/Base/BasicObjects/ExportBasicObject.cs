using Fennotix.Base.Iam;

namespace AMOfficeShared.Base.BasicObjects
{
    /// <summary>
    /// Builds the lines of the export: one line per row, "table♠column♥column…♠value♥value…".
    /// References to other rows are exported as the guid of the row referred to.
    /// </summary>
    public static class ExportBasicObject
    {
        #region Fields

        /// <summary>
        /// The table each reference column points into.
        /// </summary>
        private static readonly Dictionary<string, string> _ReferencedTables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "OpTimeId", "OperationTime" }, { "OpTimeAtAIId", "OperationTime" }, { "OpTimeSinceMoId", "OperationTime" },
            { "OpTimeSinceAiId", "OperationTime" }, { "RemovalOperationTimeId", "OperationTime" },
            { "OverallOperationTimeId", "OperationTime" }, { "LastPerformanceId", "OperationTime" },
            { "GlobalWarningLimitId", "OperationTimeInterval" }, { "AircraftId", "Aircraft" }, { "DeviceId", "Device" },
            { "AircraftPositionId", "AircraftPosition" }, { "FormHeaderId", "FormHeader" }, { "CustomerId", "Customer" }
        };

        #endregion

        #region Methods

        /// <summary>
        /// Puts the values in place of the @markers of the template "table♠columns♠@markers", in
        /// order. The separators are taken out of the values, so a value cannot split the line.
        /// </summary>
        public static string FillExportCodeWithValues(string template, params string[] values)
        {
            string[] parts = template.Split('♠');
            string[] markers = parts[2].Split('♥');
            string[] filled = new string[markers.Length];
            for (int i = 0; i < markers.Length; i++)
            {
                filled[i] = i < values.Length ? (values[i] ?? string.Empty).Replace("♠", " ").Replace("♥", " ") : string.Empty;
            }
            return parts[0] + "♠" + parts[1] + "♠" + string.Join("♥", filled);
        }

        /// <summary>
        /// The guid of the row the column of the table refers to with the id; "" when the id is not
        /// positive or no such row exists. ParentId refers into the table itself.
        /// </summary>
        public static string GetGuidByColumnReference(string table, string column, int id, Guid ownerGuid)
        {
            if (id <= 0)
                return string.Empty;
            if (!_ReferencedTables.TryGetValue(column, out string referenced))
            {
                if (!string.Equals(column, "ParentId", StringComparison.OrdinalIgnoreCase))
                    return string.Empty;
                referenced = table;
            }
            return Session.DatabaseConnector.GetGuid("SELECT guid FROM " + referenced + " WHERE id = @id", id).ToEmptyString();
        }

        #endregion
    }
}
