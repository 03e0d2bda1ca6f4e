-- Texts of the site by item (ItemTypeEn), in Persian and English.
create table ItemTexts (ItemTypeEn text primary key, ItemTextFa text, ItemTextEn text);

create function SelectItemTextFa(ItemTypeEn text)
returns table (ItemTextFa text) language sql as $$ select t.ItemTextFa from ItemTexts t where t.ItemTypeEn = $1 $$;

create function SelectItemTextEn(ItemTypeEn text)
returns table (ItemTextEn text) language sql as $$ select t.ItemTextEn from ItemTexts t where t.ItemTypeEn = $1 $$;
