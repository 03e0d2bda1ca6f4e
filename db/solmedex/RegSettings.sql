-- A school's registration settings (Admin_RegSettings saves them through SaveRegSettings; the students'
-- registration and payment pages read them): the registration dates, the checks made when registering, and the
-- share of the fee that registration (RegPercent) and a waiting-list place (WaitPercent) ask to be paid first.
create table RegSettings (
  SchoolID uuid primary key, BeginDate timestamp, EndDate timestamp, CheckPrerequisite boolean not null default false,
  CheckPassed boolean not null default false, SepSex boolean not null default false, RegPercent int not null default 0,
  WaitPercent int not null default 0, FileUpload boolean not null default false,
  ActiveStdDiscount boolean not null default false, OneRegister boolean not null default false,
  CheckClassProperty boolean not null default false, FreeSalary boolean not null default false,
  ForcedSentPicture boolean not null default false, ForcedBuyStuff boolean not null default false);

create function GetSchoolRegSettings(SchoolID uuid)
returns setof RegSettings language sql as $$ select * from RegSettings r where r.SchoolID = $1 $$;
