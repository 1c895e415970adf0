namespace AMOfficeShared
{
    /// <summary>
    /// Fixed ids of records that the schema seeds (Schema.sql) and the code refers to.
    /// </summary>
    public static class Constants
    {
        #region Day types

        /// <summary>
        /// "Arbeitstag": the day type of a new stamped day and of the day description.
        /// </summary>
        public static readonly Guid GUID_DAY_TYPE_WORKDAY = new Guid("74daf9be-a2c2-4116-96fd-88dcccf10b4c");
        public static readonly Guid GUID_DAY_TYPE_VACATIONDAY = new Guid("1a9b2322-d864-4d2f-bd7c-6aa07100a312");
        public static readonly Guid GUID_DAY_TYPE_VACATIONDAY_HALF = new Guid("6491eae8-54a4-49ac-84d3-cae964b9270f");
        public static readonly Guid GUID_DAY_TYPE_COMPENSATIONDAY = new Guid("28510558-929c-484d-b7fd-cd3426530245");
        public static readonly Guid GUID_DAY_TYPE_FREEDAY = new Guid("22e7c0dd-74bf-4d52-ad0e-8b225f058e2c");
        public static readonly Guid GUID_DAY_TYPE_HOLIDAY = new Guid("8e31937d-b515-4162-885e-4a0995dd8f0a");
        public static readonly Guid GUID_DAY_TYPE_ILLDAY = new Guid("a550ea15-8039-4542-bfd8-fef2c4f4e031");
        public static readonly Guid GUID_DAY_TYPE_PLANNED = new Guid("8bf8b962-40dc-4bcb-896e-534cdda9e507");
        public static readonly Guid GUID_DAY_TYPE_VACATIONSCHOOL = new Guid("f1ea5938-e766-4a1d-9fe5-e5e8ec7f8c18");
        public static readonly Guid GUID_DAY_TYPE_VACATIONSCHOOL_HALF = new Guid("524e6a01-c8b4-4074-9a25-a6fdd235d334");
        public static readonly Guid GUID_DAY_TYPE_SICKDAY = new Guid("b2ed0764-e42c-4557-b076-1b8fc276611f");
        public static readonly Guid GUID_DAY_TYPE_SPECIALLEAVE = new Guid("66c2a7f4-cd64-4a5a-98e0-0af8ac571549");

        #endregion
    }
}
