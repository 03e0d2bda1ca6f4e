/*
 * Stores and reads links between a class and stuff items through stored procedures on the
 * DefaultConnection database; each link has a price, a type byte and a force flag. Besides the
 * link columns, the object carries Stuff_Code, Stuff_Name and Stuff_SaleAmount, which the two
 * select methods copy from their result rows. Every method opens its own connection inside try and
 * closes it in finally, so an exception from a procedure still releases the connection. Insert
 * writes the generated ID back onto the object. The single select and the update take that ID,
 * while SelectAllEdu_ClassStuffRel is keyed by the class reference.
 */
namespace QuameTia
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using System.Configuration;

    public class Edu_ClassStuffRel
    {
        #region Properties

        public long ClassStuffRel_ID { get; set; }

        public long ClassStuffRel_Class_Ref { get; set; }

        public long ClassStuffRel_Stuff_Ref { get; set; }

        public decimal ClassStuffRel_Price { get; set; }

        /// <summary>
        /// Held as a byte, so AddWithValue sends it as a tinyint and the readers convert it back
        /// with Convert.ToByte; its values run from 0 to 255.
        /// </summary>
        public byte ClassStuffRel_Type { get; set; }

        public bool ClassStuffRel_Force { get; set; }
        public int StuffCount { get; set; }
        /// <summary>
        /// Stuff_Code, Stuff_Name and Stuff_SaleAmount are never sent by insert or update; only the
        /// two select methods fill them from their result rows.
        /// </summary>
        public string Stuff_Code { get; set; }
        public string Stuff_Name { get; set; }
        public decimal Stuff_SaleAmount { get; set; }
        #endregion


        #region Methods

        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports. If the procedure throws, finally
        /// closes the connection and the exception propagates without a count.
        /// </summary>
        public static int DeleteEdu_ClassStuffRel(long ClassStuffRel_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteEdu_ClassStuffRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@ClassStuffRel_ID", ClassStuffRel_ID);

            // Declared outside try so the value survives past finally. Any path that reaches
            // return has assigned it, because a throw from ExecuteNonQuery skips the return.
            int NumberOfRows;
            try
            {
                myConnection.Open();
                NumberOfRows = myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }


            return NumberOfRows;

        }

        /// <summary>
        /// Sends the class and stuff references, price, type and force flag, then stores the
        /// procedure's return value as the ID. For example, a return of 12 sets ClassStuffRel_ID to
        /// 12.
        /// </summary>
        public static void InsertEdu_ClassStuffRel(ref Edu_ClassStuffRel classStuff)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("InsertEdu_ClassStuffRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;



            myCommand.Parameters.AddWithValue("@ClassStuffRel_Class_Ref", classStuff.ClassStuffRel_Class_Ref);
            myCommand.Parameters.AddWithValue("@ClassStuffRel_Stuff_Ref", classStuff.ClassStuffRel_Stuff_Ref);
            myCommand.Parameters.AddWithValue("@ClassStuffRel_Price", classStuff.ClassStuffRel_Price);
            myCommand.Parameters.AddWithValue("@ClassStuffRel_Type", classStuff.ClassStuffRel_Type);
            myCommand.Parameters.AddWithValue("@ClassStuffRel_Force", classStuff.ClassStuffRel_Force);
            
            SqlParameter NewIdParam = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            NewIdParam.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(NewIdParam);

            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                // Kept inside try so that a failing conversion still leads to the connection being
                // closed.
                classStuff.ClassStuffRel_ID = Convert.ToInt64(NewIdParam.Value);
            }
            finally
            {
                myConnection.Close();
            }
        }
        /// <summary>
        /// Keyed by ID. The stuff reference, price, type and force flag are sent but the class
        /// reference is not, so moving a link to another class is not persisted here.
        /// </summary>
        public static void UpdateEdu_ClassStuffRel(Edu_ClassStuffRel classStuff)
        {

            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("UpdateEdu_ClassStuffRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;


            myCommand.Parameters.AddWithValue("@ClassStuffRel_ID", classStuff.ClassStuffRel_ID);
            myCommand.Parameters.AddWithValue("@ClassStuffRel_Stuff_Ref", classStuff.ClassStuffRel_Stuff_Ref);
            myCommand.Parameters.AddWithValue("@ClassStuffRel_Price", classStuff.ClassStuffRel_Price);
            myCommand.Parameters.AddWithValue("@ClassStuffRel_Type", classStuff.ClassStuffRel_Type);
            myCommand.Parameters.AddWithValue("@ClassStuffRel_Force", classStuff.ClassStuffRel_Force);

            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }

        }

        /// <summary>
        /// Returns a new object even when no row matches. In that case it keeps its defaults: ID 0,
        /// zero amounts, a false flag and null strings.
        /// </summary>
        public static Edu_ClassStuffRel SelectEdu_ClassStuffRel(long ClassStuffRel_ID)
        {
            Edu_ClassStuffRel classStuff = new Edu_ClassStuffRel();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("SelectEdu_ClassStuffRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ClassStuffRel_ID", ClassStuffRel_ID);

            try
            {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // Only the first row is read. Each column is copied only when it is not DBNull, so a
            // row whose Stuff_Name is NULL leaves that property null while the rest are filled.
            if (myReader.Read())
            {
                // Columns are looked up by name, so the procedure's result must contain every
                // column named here, including the Stuff_ ones. A missing column makes the
                // reader's indexer throw.
                if (myReader["ClassStuffRel_Type"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Type = Convert.ToByte(myReader["ClassStuffRel_Type"]);
                }
                if (myReader["ClassStuffRel_Price"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Price = Convert.ToDecimal(myReader["ClassStuffRel_Price"]);
                }
                if (myReader["ClassStuffRel_Force"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Force = Convert.ToBoolean(myReader["ClassStuffRel_Force"]);
                }
                if (myReader["ClassStuffRel_ID"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_ID = Convert.ToInt64(myReader["ClassStuffRel_ID"]);
                }
                if (myReader["ClassStuffRel_Class_Ref"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Class_Ref = Convert.ToInt64(myReader["ClassStuffRel_Class_Ref"]);
                }
                if (myReader["ClassStuffRel_Stuff_Ref"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Stuff_Ref = Convert.ToInt64(myReader["ClassStuffRel_Stuff_Ref"]);
                }

                if (myReader["Stuff_SaleAmount"] != DBNull.Value)
                {
                    classStuff.Stuff_SaleAmount = Convert.ToDecimal(myReader["Stuff_SaleAmount"]);
                }
                if (myReader["Stuff_Code"] != DBNull.Value)
                {
                    classStuff.Stuff_Code = Convert.ToString(myReader["Stuff_Code"]);
                }
                if (myReader["Stuff_Name"] != DBNull.Value)
                {
                    classStuff.Stuff_Name = Convert.ToString(myReader["Stuff_Name"]);
                }
            }
            // The reader is closed inside try; the connection is closed in finally in every case.
            myReader.Close();
            }
            finally
            {
                myConnection.Close();
            }


            return classStuff;


        }
        /// <summary>
        /// Builds one object per row, in the order the procedure returns them, with the same DBNull
        /// handling as SelectEdu_ClassStuffRel. With no rows the list is empty rather than null.
        /// </summary>
        public static List<Edu_ClassStuffRel> SelectAllEdu_ClassStuffRel(long ClassStuffRel_Class_Ref)
        {
            List<Edu_ClassStuffRel> classStuffList = new List<Edu_ClassStuffRel>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand myCommand = new SqlCommand("SelectAllEdu_ClassStuffRel", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.AddWithValue("@ClassStuffRel_Class_Ref", ClassStuffRel_Class_Ref);

            try
            {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            while (myReader.Read())
            {
                // A new instance on each pass keeps rows from sharing one object; reusing a single
                // object would make every list entry show the last row.
                Edu_ClassStuffRel classStuff = new Edu_ClassStuffRel();
                if (myReader["ClassStuffRel_Type"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Type = Convert.ToByte(myReader["ClassStuffRel_Type"]);
                }
                if (myReader["ClassStuffRel_Price"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Price = Convert.ToDecimal(myReader["ClassStuffRel_Price"]);
                }
                if (myReader["ClassStuffRel_Force"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Force = Convert.ToBoolean(myReader["ClassStuffRel_Force"]);
                }
                if (myReader["ClassStuffRel_ID"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_ID = Convert.ToInt64(myReader["ClassStuffRel_ID"]);
                }
                if (myReader["ClassStuffRel_Class_Ref"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Class_Ref = Convert.ToInt64(myReader["ClassStuffRel_Class_Ref"]);
                }
                if (myReader["ClassStuffRel_Stuff_Ref"] != DBNull.Value)
                {
                    classStuff.ClassStuffRel_Stuff_Ref = Convert.ToInt64(myReader["ClassStuffRel_Stuff_Ref"]);
                }

                if (myReader["Stuff_SaleAmount"] != DBNull.Value)
                {
                    classStuff.Stuff_SaleAmount = Convert.ToDecimal(myReader["Stuff_SaleAmount"]);
                }
                if (myReader["Stuff_Code"] != DBNull.Value)
                {
                    classStuff.Stuff_Code = Convert.ToString(myReader["Stuff_Code"]);
                }
                if (myReader["Stuff_Name"] != DBNull.Value)
                {
                    classStuff.Stuff_Name = Convert.ToString(myReader["Stuff_Name"]);
                }

                classStuffList.Add(classStuff);
            }
            myReader.Close();
            }
            finally
            {
                myConnection.Close();
            }


            return classStuffList;


        }



        #endregion


    }

}
