/*
 * Three containers for store documents and orders. The invoice and order models mirror each other:
 * a single Str_Document or Str_Order, its detail list, a price object, and payment type, account
 * and report lists. Constructors create every member, so none is null until a setter assigns null.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchInvoiceUpdateModel
    {
        public BranchInvoiceUpdateModel()
        {
            Document = new Str_Document();
            DocumentDetailList = new List<DocumentDetails>();
            // Prices is typed as Documents, a different type from the Str_Document in Document, so
            // it is a second object created independently of it.
            Prices = new Documents();
            PaymentTypeList = new List<Pub_PaymentType>();
            AccountList = new List<Csh_Account>();
            ReportList = new List<Pub_Report>();
        }

        public Str_Document Document { get; set; }
        public List<DocumentDetails> DocumentDetailList { get; set; }
        public Documents Prices { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }

    public class BranchEditOrderModel
    {
        public BranchEditOrderModel()
        {
            Order = new Str_Order();
            OrderDetailList = new List<OrderDetails>();
            // Likewise Prices is an Orders instance distinct from Order; this constructor does not
            // link the two.
            Prices = new Orders();
            ReportList = new List<Pub_Report>();
            PaymentTypeList = new List<Pub_PaymentType>();
            AccountList = new List<Csh_Account>();
        }

        public Str_Order Order { get; set; }
        public List<OrderDetails> OrderDetailList { get; set; }
        public Orders Prices { get; set; }
        public List<Pub_Report> ReportList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
    }

    public class BranchPurchaseModel
    {
        public BranchPurchaseModel()
        {
            StorageList = new List<Str_Storage>();
            ReportList = new List<Pub_Report>();
        }
        public List<Str_Storage> StorageList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }
}
