-- A school's list of jobs, for the student profile's choice list (JobName, JobID).
create table Jobs (JobID int not null, SchoolID uuid not null, JobName text, primary key (JobID, SchoolID));

create function SelectAllJobs(SchoolID uuid)
returns setof Jobs language sql as $$ select * from Jobs t where t.SchoolID = $1 order by t.JobID $$;
