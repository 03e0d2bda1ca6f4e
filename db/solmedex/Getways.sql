-- The kinds of bank gateway (GetwayID: what the payment pages switch on).
create table Getways (GetwayID int primary key, GetwayName text);

create function SelectAllGetwaysType()
returns setof Getways language sql as $$ select * from Getways g order by g.GetwayID $$;

-- The kinds the payment pages switch on (GetwayType "1" … "9"); a school's gateway of a kind gets that kind's
-- settings rows (InsertSchoolGetway, SchoolGetways.sql).
insert into Getways (GetwayID, GetwayName) values
  (1, 'ملت'), (2, 'سامان'), (3, 'پارسیان'), (4, 'صادرات'), (5, 'زرین پال'), (6, 'ملت ورژن 3'), (7, 'پاسارگاد'),
  (8, 'تجارت'), (9, 'سداد');
