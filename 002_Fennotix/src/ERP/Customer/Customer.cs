/*
 * Keeps a customer's name and address and stores them in the Customer table. Reading a row fills
 * the seven text properties through LoadFromArrayFromAircraft. Insert and update both go through
 * SaveInternal, which chooses INSERT or UPDATE by whether Id is positive.
 */
using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace ERP.Customer
{
    /// <summary>
    /// A customer (table Customer), the owner of aircraft.
    /// </summary>
    public class Customer : BasicObjectExtended
    {
        #region Properties

        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string CustomerNo { get; set; } = "";
        public string Street { get; set; } = "";
        public string PostalCode { get; set; } = "";
        public string City { get; set; } = "";
        public string Country { get; set; } = "";

        /// <summary>
        /// First and last name; either may be empty.
        /// </summary>
        public string FullName
        {
            // Trim removes the joining space when one part is empty, so a first name alone gives
            // just the first name, and two empty names give "".
            get { return (FirstName + " " + LastName).Trim(); }
        }

        #endregion

        #region Load

        protected override void LoadInternal(int id)
        {
            // An id of 0 or below, or an id with no matching row, leaves Id and every property
            // untouched.
            if (id <= 0)
                return;
            List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList("SELECT firstname, lastname, customer_no, street, postalcode, city, country FROM Customer WHERE id = @id", id);
            if (rows == null || rows.Count == 0)
                return;
            // Id is set only once a row has been found, before the columns are copied.
            Id = id;
            LoadFromArrayFromAircraft(rows[0]);
        }

        /// <summary>
        /// Reads the seven customer columns of the aircraft list: first and last name, customer
        /// number, street, postal code, city and country.
        /// </summary>
        public void LoadFromArrayFromAircraft(string[] r)
        {
            // A null row, or one with fewer than seven entries, is ignored; extra entries past
            // index 6 are not read.
            if (r == null || r.Length < 7)
                return;
            FirstName = r[0];
            LastName = r[1];
            CustomerNo = r[2];
            Street = r[3];
            PostalCode = r[4];
            City = r[5];
            Country = r[6];
        }

        #endregion

        #region Save and delete

        public override void InsertInternal()
        {
            SaveInternal();
        }

        public override void UpdateInternal()
        {
            SaveInternal();
        }

        protected override bool SaveInternal()
        {
            object[] values = { FirstName, LastName, CustomerNo, Street, PostalCode, City, Country };
            // An Id of 0 or below means not yet stored: the insert's returned int becomes Id.
            // Otherwise the row is updated, and Id is appended after the seven values for @id.
            if (Id <= 0)
                Id = Session.DatabaseConnector.GetInt("INSERT INTO Customer (firstname, lastname, customer_no, street, postalcode, city, country) VALUES (@fn, @ln, @no, @street, @pc, @city, @country)", values);
            else
                Session.DatabaseConnector.Exec("UPDATE Customer SET firstname = @fn, lastname = @ln, customer_no = @no, street = @street, postalcode = @pc, city = @city, country = @country WHERE id = @id", values.Append(Id).ToArray());
            // Reports success only when a positive Id is known after the write.
            return Id > 0;
        }

        protected override void DeleteInternal()
        {
            Session.DatabaseConnector.Exec("DELETE FROM Customer WHERE id = @id", Id);
        }

        #endregion
    }
}
