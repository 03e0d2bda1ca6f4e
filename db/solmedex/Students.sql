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
