-- TeacherWorks (QuameTia.TeacherWorks).
-- The teacher's work rows in the class, with the bonus detail, bonus and bonus type each refers to.
create function SelectAllTeacherWorks(Class_ID bigint = null, Customer_ID bigint = null)
returns table (TeacherWork_ID bigint, TeacherWork_Teacher_Ref bigint, TeacherWork_Class_Ref bigint,
  TeacherWork_PersonelPremiumDtl_Ref bigint, TeacherWork_Count_PersonelPremiumDtl_Ref bigint,
  TeacherWork_Hour_PersonelPremiumDtl_Ref bigint, TeacherWork_SessionCount integer, TeacherWork_PayPrice numeric,
  TeacherWork_Hour integer, TeacherWork_Minute integer, PersonelPremiumDtl_ID bigint,
  PersonelPremiumDtl_PersonelPremium_Ref bigint, PersonelPremiumDtl_Customer_Ref bigint,
  PersonelPremiumDtl_FromDate timestamp, PersonelPremiumDtl_ToDate timestamp, PersonelPremiumDtl_BeginTime text,
  PersonelPremiumDtl_EndTime text, PersonelPremiumDtl_Day integer, PersonelPremiumDtl_Hour integer,
  PersonelPremiumDtl_Minute integer, PersonelPremiumDtl_Price numeric, PersonelPremium_Name text,
  PremiumType_Operation integer, PremiumType_Name text) language sql as $$
  select w.TeacherWork_ID, w.TeacherWork_Teacher_Ref, w.TeacherWork_Class_Ref, w.TeacherWork_PersonelPremiumDtl_Ref,
         w.TeacherWork_Count_PersonelPremiumDtl_Ref, w.TeacherWork_Hour_PersonelPremiumDtl_Ref, w.TeacherWork_SessionCount,
         w.TeacherWork_PayPrice, w.TeacherWork_Hour, w.TeacherWork_Minute, d.PersonelPremiumDtl_ID,
         d.PersonelPremiumDtl_PersonelPremium_Ref, d.PersonelPremiumDtl_Customer_Ref, d.PersonelPremiumDtl_FromDate,
         d.PersonelPremiumDtl_ToDate, d.PersonelPremiumDtl_BeginTime, d.PersonelPremiumDtl_EndTime, d.PersonelPremiumDtl_Day,
         d.PersonelPremiumDtl_Hour, d.PersonelPremiumDtl_Minute, d.PersonelPremiumDtl_Price, d.PersonelPremium_Name,
         d.PremiumType_Operation, d.PremiumType_Name
  from Pay_TeacherWork w
  left join Pay_PersonelPremiumDtl_View d on d.PersonelPremiumDtl_ID = w.TeacherWork_PersonelPremiumDtl_Ref
  where w.TeacherWork_Class_Ref = $1 and w.TeacherWork_Teacher_Ref = $2
  order by w.TeacherWork_ID $$;

create function SelectAllTeacherWorksReport(PersonelPremium_ID bigint = null, Customer_ID bigint = null)
returns setof Pay_PersonelPremium_View language sql as $$
  select * from Pay_PersonelPremium_View v
  where ($1 is null or v.PersonelPremium_ID = $1)
    and ($2 is null or v.Customer_ID = $2)
  order by v.PersonelPremium_ID $$;
