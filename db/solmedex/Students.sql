-- Students of the older site. A student made on the web gets a negative StdCode (GetLastTableID('WStudents')) and a
-- WebID; the school's own program sends back its code through the SOAP service (Sent: 3 to send, 4 sent).
create table Students (
  StdCode text not null, GroupID int not null, SchoolID uuid not null,
  SchlCode text, HighGroupID int, NCode text, FName text, LName text, LFName text, LLName text, FatherName text,
  Phone text, Mobil text, EMail text, Password text, Address text, PostalCode text, Picture text, ShSh text,
  ShSerial text, BirthDay timestamp, BirthLocation text, SexState int, CountryCode int, ReligionCode int,
  MarriageStatusCode int, JobID int, MotherMobile text, FatherMobile text, Job_PlaceName text, Job_PlaceType text,
  Job_Unit text, Job_Deanery text, Job_History text, Job_Tell text, Job_Fax text, Job_DirectTell text,
  Job_Email text, Job_Address text, Diploma_Ref int, Status_Education int, Education_Ref int, Univercity text,
  YearDiploma text, Average numeric, Description text, MarketingType_Ref int, Agency_Ref int, Customer_Ref int,
  BaseCode text, RegDate timestamp, Active boolean not null default true, isOK boolean not null default true,
  Sent int, WebID uuid, WebStdCode text, RFIDTag text,
  primary key (StdCode, GroupID, SchoolID));

-- A student registering on the web (Students.insertStudents); not confirmed (isOK) until paid.
create function insertStudents(StdCode text, GroupID int, SchoolID uuid, HighGroupID int = null, NCode text = null,
  SchlCode text = null, FName text = null, LName text = null, Phone text = null, Mobil text = null, EMail text = null,
  Password text = null, RegDate timestamp = null, WebID uuid = null, Sent int = 3, Address text = null, Sex int = null,
  FatherName text = null, LFName text = null, LLName text = null, Shsh text = null, BirthLocation text = null,
  Agency_Ref int = null)
returns void language sql as $$
  insert into Students (StdCode, GroupID, SchoolID, HighGroupID, NCode, SchlCode, FName, LName, Phone, Mobil, EMail,
    Password, RegDate, WebID, Sent, Address, SexState, FatherName, LFName, LLName, ShSh, BirthLocation, Agency_Ref, isOK)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, false)
$$;

-- A student registered by a reseller (Students.insertStudentsReseller): the same, the reseller as agency.
create function Reseller_InsertStudents(StdCode text, GroupID int, SchoolID uuid, HighGroupID int = null, NCode text = null,
  SchlCode text = null, FName text = null, LName text = null, Phone text = null, Mobil text = null, EMail text = null,
  Password text = null, RegDate timestamp = null, WebID uuid = null, Sent int = 3, Address text = null, Sex int = null,
  FatherName text = null, LFName text = null, LLName text = null, Shsh text = null, BirthLocation text = null,
  Agency_ref int = null)
returns void language sql as $$
  select insertStudents($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23)
$$;

create function DeleteStudent(StdCode text, GroupID int, SchoolID uuid)
returns void language sql as $$
  delete from Students s where s.StdCode = $1 and s.GroupID = $2 and s.SchoolID = $3
$$;

create function DeleteStudentByMelliCode(NCodeCode text, SchoolID uuid)
returns void language sql as $$
  delete from Students s where s.NCode = $1 and s.SchoolID = $2
$$;

-- The student's registration is confirmed (paid): isOK on.
create function OK_Students(StdCode text, GroupID int, SchoolID uuid)
returns void language sql as $$
  update Students s set isOK = true where s.StdCode = $1 and s.GroupID = $2 and s.SchoolID = $3
$$;

create function OK_StudentsWithNCode(NCode text, SchoolID uuid)
returns void language sql as $$
  update Students s set isOK = true where s.NCode = $1 and s.SchoolID = $2
$$;

-- The student sign-in's "send my password": the student of that e-mail.
create function SelectStudentByEmail(EMail text)
returns table (StdCode text, FName text, LName text, NCode text, Password text, SchoolID uuid) language sql as $$
  select s.StdCode, s.FName, s.LName, s.NCode, s.Password, s.SchoolID from Students s where s.EMail = $1 limit 1
$$;

-- The student's own profile edit (by national code); the choices and numbers as the page's boxes send them (empty:
-- none).
create function UpdateStudent(NCode text, SchoolID uuid, FName text, LName text, FatherName text = null, ShSh text = null,
  ShSerial text = null, BirthDay timestamp = null, BirthLocation text = null, SexState text = null,
  MarriageStatusCode text = null, CountryCode text = null, ReligionCode text = null, MarketingType_Ref text = null,
  LFName text = null, LLName text = null, Phone text = null, Mobil text = null, MotherMobile text = null,
  FatherMobile text = null, EMail text = null, PostalCode text = null, Address text = null, Univercity text = null,
  YearDiploma text = null, Average text = null, Job_PlaceName text = null, Job_PlaceType text = null, Job_Unit text = null,
  Job_Deanery text = null, Diploma_Ref text = null, Education_Ref text = null, Status_Education text = null,
  JobID text = null, Job_History text = null, Job_DirectTell text = null, Job_Tell text = null, Job_Fax text = null,
  Job_Email text = null, Job_Address text = null, Description text = null)
returns void language sql as $$
  update Students s set FName = $3, LName = $4, FatherName = $5, ShSh = $6, ShSerial = $7, BirthDay = $8,
    BirthLocation = $9, SexState = nullif($10, '')::int, MarriageStatusCode = nullif($11, '')::int,
    CountryCode = nullif($12, '')::int, ReligionCode = nullif($13, '')::int, MarketingType_Ref = nullif($14, '')::int,
    LFName = $15, LLName = $16, Phone = $17, Mobil = $18, MotherMobile = $19, FatherMobile = $20, EMail = $21,
    PostalCode = $22, Address = $23, Univercity = $24, YearDiploma = $25, Average = nullif($26, '')::numeric,
    Job_PlaceName = $27, Job_PlaceType = $28, Job_Unit = $29, Job_Deanery = $30, Diploma_Ref = nullif($31, '')::int,
    Education_Ref = nullif($32, '')::int, Status_Education = nullif($33, '')::int, JobID = nullif($34, '')::int,
    Job_History = $35, Job_DirectTell = $36, Job_Tell = $37, Job_Fax = $38, Job_Email = $39, Job_Address = $40,
    Description = $41
  where s.NCode = $1 and s.SchoolID = $2
$$;

-- Admin_SearchStudent: the school's students whose first and last names hold FName and LName (the page sends them
-- with Arabic ye and kaf; the names are matched in either spelling).
create function SearchStudents2(SchoolID uuid, FName text = '', LName text = '')
returns setof Students language sql as $$
  select * from Students s
  where s.SchoolID = $1 and translate(coalesce(s.FName, ''), 'یک', 'يك') like '%' || translate(coalesce($2, ''), 'یک', 'يك') || '%'
    and translate(coalesce(s.LName, ''), 'یک', 'يك') like '%' || translate(coalesce($3, ''), 'یک', 'يك') || '%'
$$;

-- The school's students whose name, surname or national code holds the text (Admin_SendMsgToStudent).
create function SearchStudents(SchoolID uuid, SearchText text)
returns setof Students language sql as $$
  select * from Students s where s.SchoolID = $1
    and (s.FName || ' ' || s.LName ilike '%' || $2 || '%' or s.NCode ilike '%' || $2 || '%'
      or translate(s.FName || ' ' || s.LName, 'ی', 'ي') ilike '%' || $2 || '%')
  order by s.LName, s.FName
$$;
