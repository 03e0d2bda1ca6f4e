-- A school's web registration settings (Admin_RegSettings saves them through SaveRegSettings; the students'
-- registration and payment pages read them): the open dates, the checks registration makes, and the least part of
-- the fee (percent) paid on registering (RegPercent) or joining the waiting list (WaitPercent).
create table SchoolRegSettings (
  SchoolID uuid primary key, BeginDate timestamp, EndDate timestamp, CheckPrerequisite boolean not null default false,
  CheckPassed boolean not null default false, SepSex boolean not null default false, RegPercent int not null default 0,
  WaitPercent int not null default 0, FileUpload boolean not null default false,
  ActiveStdDiscount boolean not null default false, OneRegister boolean not null default false,
  CheckClassProperty boolean not null default false, FreeSalary boolean not null default false,
  ForcedSentPicture boolean not null default false, ForcedBuyStuff boolean not null default false);

create function GetSchoolRegSettings(SchoolID uuid)
returns setof SchoolRegSettings language sql as $$ select * from SchoolRegSettings s where s.SchoolID = $1 $$;

-- Saves the school's settings (a new row the first time).
create function SaveRegSettings(SchoolID uuid, BeginDate timestamp, EndDate timestamp, CheckPrerequisite boolean,
  CheckPassed boolean, SepSex boolean, RegPercent int, WaitPercent int, FileUpload boolean, ActiveStdDiscount boolean,
  OneRegister boolean, CheckClassProperty boolean, FreeSalary boolean, ForcedSentPicture boolean, ForcedBuyStuff boolean)
returns void language sql as $$
  insert into SchoolRegSettings values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15)
  on conflict (SchoolID) do update set BeginDate = $2, EndDate = $3, CheckPrerequisite = $4, CheckPassed = $5,
    SepSex = $6, RegPercent = $7, WaitPercent = $8, FileUpload = $9, ActiveStdDiscount = $10, OneRegister = $11,
    CheckClassProperty = $12, FreeSalary = $13, ForcedSentPicture = $14, ForcedBuyStuff = $15
$$;
