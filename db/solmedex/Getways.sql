-- The kinds of bank gateway (GetwayID: what the payment pages switch on).
create table Getways (GetwayID int primary key, GetwayName text);

create function SelectAllGetwaysType()
returns setof Getways language sql as $$ select * from Getways g order by g.GetwayID $$;
