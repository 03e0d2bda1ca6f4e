/*
 * Three containers around registration. BranchRegistrationModel carries eight lists, from phone
 * types and Sms_Field items to students, discount types and reports. The two invoice models share
 * the same DocumentDetails and OrderDetails lists and differ only in their Prices type,
 * RegistrationPrices versus WaitingListPrices. Every constructor creates every member.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class BranchRegistrationModel
    {
        public BranchRegistrationModel()
        {
            PhoneTypeList = new List<Pub_PhoneType>();
            FieldList = new List<Sms_Field>();
            PaymentTypeList = new List<Pub_PaymentType>();
            AccountList = new List<Csh_Account>();
            StuffList = new List<Str_Stuff>();
            // StudentList holds BranchCustomer items; List keeps insertion order and allows the
            // same customer twice.
            StudentList = new List<BranchCustomer>();
            DiscountTypeList = new List<Pub_DiscountType>();
            ReportList = new List<Pub_Report>();
        }

        public List<Pub_PhoneType> PhoneTypeList { get; set; }
        public List<Sms_Field> FieldList { get; set; }
        public List<Pub_PaymentType> PaymentTypeList { get; set; }
        public List<Csh_Account> AccountList { get; set; }
        public List<Str_Stuff> StuffList { get; set; }
        public List<BranchCustomer> StudentList { get;set; }
        public List<Pub_DiscountType> DiscountTypeList { get;set; }
        public List<Pub_Report> ReportList { get;set; }
    }

    public class RegistrationInvoiceModel
    {
        public RegistrationInvoiceModel()
        {
            DocumentDetailsList = new List<DocumentDetails>();
            OrderDetailsList = new List<OrderDetails>();
            // Prices starts as a new RegistrationPrices rather than null, so code reading its
            // members on a fresh model needs no null check.
            Prices = new RegistrationPrices();
        }

        public List<DocumentDetails> DocumentDetailsList { get;set; }
        public List<OrderDetails> OrderDetailsList { get;set; }
        public RegistrationPrices Prices { get; set; }
    }

    public class BranchWaitingListInvoiceModel
    {
        public BranchWaitingListInvoiceModel()
        {
            DocumentDetailsList = new List<DocumentDetails>();
            OrderDetailsList = new List<OrderDetails>();
            // Here Prices is WaitingListPrices, so code written against
            // RegistrationInvoiceModel.Prices cannot read this property unchanged.
            Prices = new WaitingListPrices();
        }

        public List<DocumentDetails> DocumentDetailsList { get; set; }
        public List<OrderDetails> OrderDetailsList { get; set; }
        public WaitingListPrices Prices { get; set; }
    }
}
