-- Kinds of class.
create table ClassTypes (
  ClassTypeID int not null, SchoolID uuid not null, ClassTypeName text,
  primary key (ClassTypeID, SchoolID));

-- A school's kinds of class, for a choice list (Students.GetClassTypes: ClassTypeName, ClassTypeID).
create function SelectAllClassTypes(SchoolID uuid)
returns setof ClassTypes language sql as $$
  select * from ClassTypes t where t.SchoolID = $1 order by t.ClassTypeID
$$;
