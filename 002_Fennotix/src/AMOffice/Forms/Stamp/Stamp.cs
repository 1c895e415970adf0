/*
 * Maps one Join_User_Stamp row, tying a user guid to a stamp number and comment, onto an object
 * that loads, inserts and deletes by guid. Loading runs a parameterised select and passes the
 * first row's column strings to LoadFromArray.
 */
using System;
using System.Collections.Generic;
using AMOfficeDBConnector;
using AMOfficeShared.Base.BasicObjects;

namespace Fennotix.AMOffice.Forms.Stamp
{
    public class Stamp : BasicObjectExtended
    {
        public const string DATABASE_TABLE_NAME = "Join_User_Stamp";

        /// <summary>
        /// The column order here sets the indices LoadFromArray reads: 0 guid, 1 user_guid, 2
        /// stamp_no, 3 comment.
        /// </summary>
        public const string SQL_SELECT_STRING = @"SELECT guid, user_guid,  stamp_no, comment FROM Join_User_Stamp";

        public Guid UserGuid { get; set; }

        public string StampNo { get; set; }

        public string Comment { get; set; }

        public override void LoadInternal(Guid Guid)
        {
            String sql = $"{SQL_SELECT_STRING} WHERE guid = @guid";

            List<string[]> items = DBSession.DatabaseConnector.GetRowsAsStringList(sql, Guid);
            // No matching row loads nothing, as a null row does.
            LoadFromArray(items.FirstOrDefault());
        }

        public override void LoadFromArray(string[] a)
        {
            if (a == null) return;

            LockDataChangeEvent = true;

            Guid guid;
            // A value that does not parse leaves guid as Guid.Empty instead of throwing.
            Guid.TryParse(a[0], out guid);
            this.Guid = guid;

            Guid userGuid;
            Guid.TryParse(a[1], out userGuid);
            UserGuid = userGuid;

            StampNo = a[2];
            Comment = a[3];

            LockDataChangeEvent = false;
        }

        public override void InsertInternal()
        {
            String sql = DBSession.DatabaseHelper.ConvertSQLString($@"INSERT INTO Join_User_Stamp (guid, user_guid,  stamp_no, comment)
                OUTPUT INSERTED.guid
                VALUES (NEWID(), @user_guid, @stamp_no, @comment)");

            // NEWID() creates the key on the server and OUTPUT INSERTED.guid returns it, so the
            // object takes its new guid from the insert.
            Guid = DBSession.DatabaseConnector.GetGuid(sql, UserGuid, StampNo, Comment);

            _DataChanged = false;
        }

        protected override void DeleteInternal()
        {
            String sql = "DELETE FROM Join_User_Stamp WHERE guid = @guid";
            DBSession.DatabaseConnector.Exec(sql, Guid);
        }

        public override void UpdateInternal()
        {

        }
    }
}
