-- WaitingListPrices (QuameTia.WaitingListPrices).
create function SelectWaitingListPrices(WaitingList_ID bigint = null)
returns setof Edu_WaitingList_View language sql as $$
  select * from Edu_WaitingList_View v
  where ($1 is null or v.WaitingList_ID = $1)
  order by v.WaitingList_ID $$;
