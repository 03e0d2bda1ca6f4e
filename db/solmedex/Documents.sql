-- A student's bought-items document (the things sold with a registration, DocumentStuffs its lines).
create table Documents (
  DocumentID int not null, SchoolID uuid not null, SchlCode text, StdCode text, GroupID int, RegisterCode int,
  TermCode int, DocDate timestamp, Description text, isOK boolean not null default false, Sent int, WebID uuid,
  primary key (DocumentID, SchoolID));

create function DeleteDocumentByRegCode(RegisterCode int, SchoolID uuid)
returns void language sql as $$ delete from Documents d where d.RegisterCode = $1 and d.SchoolID = $2 $$;

create function OK_Documents(DocumentID int, SchoolID uuid)
returns void language sql as $$ update Documents d set isOK = true where d.DocumentID = $1 and d.SchoolID = $2 $$;

create function OK_DocumentsWithRegCode(RegisterCode int, SchoolID uuid)
returns void language sql as $$ update Documents d set isOK = true where d.RegisterCode = $1 and d.SchoolID = $2 $$;
