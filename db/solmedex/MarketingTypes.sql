-- A school's list of ways\ a\ student\ heard\ of\ the\ school, for the student profile's choice list (MarketingTypeName, MarketingTypeID).
create table MarketingTypes (MarketingTypeID int not null, SchoolID uuid not null, MarketingTypeName text, primary key (MarketingTypeID, SchoolID));

create function SelectAllMarketingTypes(SchoolID uuid)
returns setof MarketingTypes language sql as $$ select * from MarketingTypes t where t.SchoolID = $1 order by t.MarketingTypeID $$;
