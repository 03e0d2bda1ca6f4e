-- The lines of a Documents row: an item, how many and its price.
create table DocumentStuffs (
  DocumentStuffID int not null, SchoolID uuid not null, DocumentID int, StuffCode int, StuffName text, Count int,
  Price int, isOK boolean not null default false, Sent int, WebID uuid,
  primary key (DocumentStuffID, SchoolID));
