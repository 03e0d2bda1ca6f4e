/*
 * Holds one grade relation row with a teacher reference, a grade reference, a date and three
 * flags, and deletes such rows by ID through a stored procedure on a connection opened from
 * DefaultConnection for that call.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

#region NameSpaces
#endregion

namespace QuameTia
{
    #region ClassHeader
    #endregion

    #region ClassStart
    #endregion
    public class Pub_CustomerGradeRel
    {
        #region Fields
        private Int64 _CustomerGradeRel_ID;
        private Int64 _CustomerGradeRel_Teacher_Ref;
        private Int64 _CustomerGradeRel_Grade_Ref;
        /// <summary>
        /// Non-nullable, so a new instance carries DateTime.MinValue until it is set.
        /// </summary>
        private DateTime _CustomerGradeRel_Date;
        /// <summary>
        /// Session, Hour and Percent are three independent booleans. Nothing in this class requires
        /// any particular combination of them.
        /// </summary>
        private Boolean _CustomerGradeRel_Session;
        private Boolean _CustomerGradeRel_Hour;
        private Boolean _CustomerGradeRel_Percent;
        #endregion

        #region Properties
        public Int64 CustomerGradeRel_ID
        {
            get { return _CustomerGradeRel_ID; }
            set { _CustomerGradeRel_ID = value; }
        }

        public Int64 CustomerGradeRel_Teacher_Ref
        {
            get { return _CustomerGradeRel_Teacher_Ref; }
            set { _CustomerGradeRel_Teacher_Ref = value; }
        }

        public Int64 CustomerGradeRel_Grade_Ref
        {
            get { return _CustomerGradeRel_Grade_Ref; }
            set { _CustomerGradeRel_Grade_Ref = value; }
        }

        public DateTime CustomerGradeRel_Date
        {
            get { return _CustomerGradeRel_Date; }
            set { _CustomerGradeRel_Date = value; }
        }

        public Boolean CustomerGradeRel_Session
        {
            get { return _CustomerGradeRel_Session; }
            set { _CustomerGradeRel_Session = value; }
        }

        public Boolean CustomerGradeRel_Hour
        {
            get { return _CustomerGradeRel_Hour; }
            set { _CustomerGradeRel_Hour = value; }
        }

        public Boolean CustomerGradeRel_Percent
        {
            get { return _CustomerGradeRel_Percent; }
            set { _CustomerGradeRel_Percent = value; }
        }
        #endregion

        #region DataProcedure
        #region Delete
        /// <summary>
        /// Opens its own connection, runs the procedure with the ID and returns the affected-row
        /// count. That count is 0 when no row matched and -1 when the procedure sets NOCOUNT ON.
        /// </summary>
        public static int DeletePub_CustomerGradeRel(Int64 CustomerGradeRel_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_CustomerGradeRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@CustomerGradeRel_ID", CustomerGradeRel_ID);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }
        #endregion
        #endregion
    }
    #region ClassEnd
    #endregion
}
