-- A student's whole profile, as the profile and invoice pages read it (Select * From StudentsProfile).
create view StudentsProfile as
  select s.* from Students s;
