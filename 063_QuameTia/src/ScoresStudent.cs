/*
 * Loads per-student exam score rows from the Portal_SelectAllScores stored procedure and maps each
 * result row onto a ScoresStudent object. The single static method opens its own connection from
 * the DefaultConnection string and sends only the filters the caller supplies. It reads the rows
 * in the order returned and gives them back as a list, keeping no state between calls.
 */
using System;
using System.Collections.Generic;
 using System.Web;
 using System.Data;
 using System.Data.SqlClient;

  namespace QuameTia {

/// <summary>
/// Flat row object whose properties match result columns by name. A column that comes back NULL
/// leaves its property at the default: 0 for numbers and null for strings.
/// </summary>
public class ScoresStudent
    {
       
     
        
            public Int32     ExamScore_Order    {get;set;}
            public Int32     ScoreAnalyze_Star    {get;set;}
            public Int32     RankInClass    {get;set;}
            public Double    Score_Score    {get;set;}
            public Double    ExamScore_TopOfScore    {get;set;}
            public Double    MaxScore    {get;set;}
            public Double    MinScore    {get;set;}
            public Int64     Score_ID    {get;set;}
            public Int64     Score_Registration_Ref    {get;set;}
            public Int64     Score_Exam_Ref    {get;set;}
            public Int64     Score_ExamScore_Ref    {get;set;}
            public String    ExamScore_Name    {get;set;}
            public String    ExamScore_LName    {get;set;}
            public String    ScoreAnalyze_FaText    {get;set;}
            public String    ScoreAnalyze_EnText    {get;set;}

            

        
        /// <summary>
        /// A filter left null is not added to the command at all, so the stored procedure uses its
        /// own default for that parameter. For example, calling with only Score_Exam_Ref=5 sends
        /// exactly one parameter. When no rows match, the result is an empty list rather than null.
        /// </summary>
        public static System.Collections.Generic.List<ScoresStudent> Portal_SelectAllScores(Int64? Score_Exam_Ref=null,Int64? Score_ExamScore_Ref=null,Int64? Score_Registration_Ref=null)
        {
            System.Collections.Generic.List<ScoresStudent> newList = new System.Collections.Generic.List<ScoresStudent>(); 
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString); 
            System.Data.SqlClient.SqlCommand comm = new System.Data.SqlClient.SqlCommand("Portal_SelectAllScores", conn); 
             comm.CommandType = System.Data.CommandType.StoredProcedure; 

if (Score_Exam_Ref!=null){
comm.Parameters.AddWithValue("@Score_Exam_Ref", Score_Exam_Ref);
}
 if (Score_ExamScore_Ref!=null){
comm.Parameters.AddWithValue("@Score_ExamScore_Ref", Score_ExamScore_Ref);
}
 if (Score_Registration_Ref!=null){
comm.Parameters.AddWithValue("@Score_Registration_Ref", Score_Registration_Ref);
}




// The connection is opened only after every parameter is in place, and it must stay open for the
// whole reader loop below.
conn.Open(); 
            System.Data.SqlClient.SqlDataReader dr = comm.ExecuteReader(); 
             while (dr.Read()) 
             { 
                // A fresh object is created per row, so rows never share values. The indexer reads
                // by column name and throws if the result set lacks any of these columns, even
                // when the value would have been NULL.
                ScoresStudent obj = new  ScoresStudent(); 

    
        if (dr["ExamScore_Order"] != DBNull.Value)
        {
            obj.ExamScore_Order = Convert.ToInt32(dr["ExamScore_Order"]);   
        }
    
        if (dr["ScoreAnalyze_Star"] != DBNull.Value)
        {
            obj.ScoreAnalyze_Star = Convert.ToInt32(dr["ScoreAnalyze_Star"]);   
        }
    
        if (dr["RankInClass"] != DBNull.Value)
        {
            obj.RankInClass = Convert.ToInt32(dr["RankInClass"]);   
        }
    
        // The four score columns pass through Convert.ToSingle before landing in Double
        // properties, so they carry single precision: a stored 17.3 reads back as about
        // 17.2999992370605.
        if (dr["Score_Score"] != DBNull.Value)
        {
            obj.Score_Score = Convert.ToSingle(dr["Score_Score"]);   
        }
    
        if (dr["ExamScore_TopOfScore"] != DBNull.Value)
        {
            obj.ExamScore_TopOfScore = Convert.ToSingle(dr["ExamScore_TopOfScore"]);   
        }
    
        if (dr["MaxScore"] != DBNull.Value)
        {
            obj.MaxScore = Convert.ToSingle(dr["MaxScore"]);   
        }
    
        if (dr["MinScore"] != DBNull.Value)
        {
            obj.MinScore = Convert.ToSingle(dr["MinScore"]);   
        }
    
        if (dr["Score_ID"] != DBNull.Value)
        {
            obj.Score_ID = Convert.ToInt64(dr["Score_ID"]);   
        }
    
        if (dr["Score_Registration_Ref"] != DBNull.Value)
        {
            obj.Score_Registration_Ref = Convert.ToInt64(dr["Score_Registration_Ref"]);   
        }
    
        if (dr["Score_Exam_Ref"] != DBNull.Value)
        {
            obj.Score_Exam_Ref = Convert.ToInt64(dr["Score_Exam_Ref"]);   
        }
    
        if (dr["Score_ExamScore_Ref"] != DBNull.Value)
        {
            obj.Score_ExamScore_Ref = Convert.ToInt64(dr["Score_ExamScore_Ref"]);   
        }
    
        if (dr["ExamScore_Name"] != DBNull.Value)
        {
            obj.ExamScore_Name = Convert.ToString(dr["ExamScore_Name"]);   
        }
    
        if (dr["ExamScore_LName"] != DBNull.Value)
        {
            obj.ExamScore_LName = Convert.ToString(dr["ExamScore_LName"]);   
        }
    
        if (dr["ScoreAnalyze_FaText"] != DBNull.Value)
        {
            obj.ScoreAnalyze_FaText = Convert.ToString(dr["ScoreAnalyze_FaText"]);   
        }
    
        if (dr["ScoreAnalyze_EnText"] != DBNull.Value)
        {
            obj.ScoreAnalyze_EnText = Convert.ToString(dr["ScoreAnalyze_EnText"]);   
        }
    

 newList.Add(obj); 
             } 
             // The reader is closed before the connection, and the list is returned only after
             // both are closed.
             dr.Close(); 
             conn.Close(); 
return newList;
        }
    
    }
}
