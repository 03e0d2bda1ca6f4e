-- The kinds of file a student sends with a web registration, and the ones a school asks for (SchoolFileTypes).
create table FileTypes (FileTypeID int primary key, FileTypeName text);
insert into FileTypes values (1, 'کارت ملی'), (2, 'شناسنامه'), (3, 'مدرک تحصیلی');
create table SchoolFileTypes (SchoolID uuid not null, FileTypeID int not null, primary key (SchoolID, FileTypeID));

-- Every kind, Required where the school asks for it (SchoolID as text: the page passes the selected value).
create function GetFileTypes(SchoolID text)
returns table (FileTypeID int, FileTypeName text, Required boolean) language sql as $$
  select f.FileTypeID, f.FileTypeName,
    exists (select 1 from SchoolFileTypes s where s.SchoolID::text = $1 and s.FileTypeID = f.FileTypeID)
  from FileTypes f order by f.FileTypeID
$$;

-- Asks for the kind, or no longer (each call turns it over).
create function SaveFileTypes(SchoolID uuid, FileTypeID int)
returns void language sql as $$
  with d as (delete from SchoolFileTypes s where s.SchoolID = $1 and s.FileTypeID = $2 returning 1)
  insert into SchoolFileTypes select $1, $2 where not exists (select 1 from d)
$$;
