-- The kinds of bank gateway (GetwayID: what the payment pages switch on).
create table Getways (GetwayID int primary key, GetwayName text);
