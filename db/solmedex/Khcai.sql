-- The Mellat gateway's order numbers (KhcaiOrderID) for the site's payment orders (OrderID, an EPayments row).
create table Khcai (OrderID int, KhcaiOrderID bigint);
