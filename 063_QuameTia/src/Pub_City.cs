/*
 * Lists cities from the SelectAllPub_City procedure, optionally limited to one province, turning
 * each row into a Pub_City whose properties keep their defaults where a column is null. Using
 * declarations dispose the connection and reader when the method returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
	public class Pub_City
	{
		#region properties

		public long City_ID { get; set; }

		public long City_Province_Ref { get; set; }

		public string City_Name { get; set; }

		public float City_Latitude { get; set; }

		public float City_Longitude { get; set; }

		#endregion

		#region methods

		public static List<Pub_City> SelectAllPub_City(long? City_Province_Ref = null)
		{
			List<Pub_City> cityList = new();

			using SqlConnection con = new(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
			SqlCommand cmd = new("SelectAllPub_City", con)
			{
				CommandType = System.Data.CommandType.StoredProcedure
			};

			if (City_Province_Ref != null)
			{
				cmd.Parameters.AddWithValue("@City_Province_Ref", City_Province_Ref);
			}

			con.Open();
			using SqlDataReader dr = cmd.ExecuteReader();
			while (dr.Read())
			{
				Pub_City city = new();

				if (dr["City_Latitude"] != DBNull.Value)
				{
					// Convert.ToSingle narrows the stored value to float, so a double-precision
					// column keeps only about seven significant digits; the same applies to
					// City_Longitude.
					city.City_Latitude = Convert.ToSingle(dr["City_Latitude"]);
				}

				if (dr["City_Longitude"] != DBNull.Value)
				{
					city.City_Longitude = Convert.ToSingle(dr["City_Longitude"]);
				}

				if (dr["City_ID"] != DBNull.Value)
				{
					city.City_ID = Convert.ToInt64(dr["City_ID"]);
				}

				if (dr["City_Province_Ref"] != DBNull.Value)
				{
					city.City_Province_Ref = Convert.ToInt64(dr["City_Province_Ref"]);
				}

				if (dr["City_Name"] != DBNull.Value)
				{
					city.City_Name = Convert.ToString(dr["City_Name"]);
				}

				cityList.Add(city);
			}

			dr.Close();
			con.Close();

			return cityList;
		}

		#endregion
	}
}
