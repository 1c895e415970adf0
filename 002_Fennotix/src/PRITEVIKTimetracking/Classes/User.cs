namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// A user of the program (table amo_user), to whom an employee links by PritevikUserId.
    /// </summary>
    public partial class User
    {
        public int Id { get; set; }

        public Guid Guid { get; set; }

        public string? UserName { get; set; }

        public string? FirstName { get; set; }

        public string? LastName { get; set; }

        /// <summary>
        /// As stored: plain text.
        /// </summary>
        public string? Password { get; set; }

        public bool IsAdmin { get; set; }

        public bool IsAmoUser { get; set; }

        public bool IsWhsalesUser { get; set; }

        public bool IsTimetrackingUser { get; set; }
    }
}
