namespace QuameTia
{
    // The codes the byte and int columns hold, as the code stores and compares them.
    // Names that mean the same kind: Kind, CustomerBranchRelationKind, CustomerType, enumCustomerType
    // and Pub_UserDB.enumUserType are all CustomerBranchRel_Kind; OrgLevelType and OrgLevelTypeEnum
    // are both OrgLevel_Type.

    /// <summary>CustomerBranchRel_Kind: 1 student, 2 teacher.</summary>
    public enum Kind { Akhz = 2 }
    public enum CustomerBranchRelationKind { Teacher = 2 }
    public enum CustomerType { Student = 1 }
    public enum enumCustomerType { Teacher = 2 }

    /// <summary>OrgLevel_Type of the teachers' level.</summary>
    public enum OrgLevelType { Teacher = 3 }
    public enum OrgLevelTypeEnum { Teacher = 3 }

    public static class Structures
    {
        /// <summary>DiscountType_Type: 0 a percent of the salary, 1 a fixed amount.</summary>
        public enum DiscountType { Percent = 0 }
        /// <summary>Document_ReceiveType and Document_ReceiveStatus of a sale paid online.</summary>
        public enum ReceiveType { DirectAccount = 0 }
        public enum ReceiveStatus { NoReceive = 0 }
        /// <summary>ClassStuffRel_Type: 1 one item per session.</summary>
        public enum ClassStuffRelType { Session = 1 }
    }

    /// <summary>PersonelPremium_Type: 0 systematic, 1 hourly (from/to time), 2 daily (from/to date).</summary>
    public enum PersonelPremiumType { Systematic = 0 }
    public enum TimeTypeList { Hourly = 1, Day = 2 }
    /// <summary>PremiumType_Operation of the physician's premium, which is figured without the time span.</summary>
    public enum PremiumTypeList2 { TibPhysician = 5 }

    /// <summary>ClassSessions_Status: 0 waiting, 1 held, 2 being held.</summary>
    public enum ClassEvents { WaitingForHolding = 0 }

    /// <summary>Cash_Kind: 0 payment, 1 receipt.</summary>
    public enum CashKind { Income = 1 }

    /// <summary>Customer_CompanyType: 0 a natural person.</summary>
    public enum CompanyType { Noe_1 = 0 }

    /// <summary>RequiredField_Type: 1 student, 2 teacher, 3 contact form.</summary>
    public enum RequiredForm { Model = 2 }

    /// <summary>CustomerGroup_Kind: 0 a group the user made.</summary>
    public enum CustomerGroupKind { Physical = 0 }

    /// <summary>Company_MoneyUnit: 0 riyal, 1 toman.</summary>
    public enum MoneyUnitTypes { Riyal = 0 }

    /// <summary>Document_DocumentKind_Ref of a sale.</summary>
    public enum DocumentKind { Sale = 27 }

    /// <summary>Sms_Field type of the waiting list texts.</summary>
    public enum SmsForm { WaitingList = 17 }

    /// <summary>MessageUser_Folder.</summary>
    public enum Folders { Inbox = 1, SentItems = 2 }

    /// <summary>Keys of Messages.Message.</summary>
    public enum ErrorType { SuccessRegister }

    public class Pub_UserDB
    {
        public enum enumUserType { Teacher = 2 }
    }

    public class Sms_TypeDB
    {
        /// <summary>Sms_Field type of the teacher texts.</summary>
        public enum enumSms_Type { Teacher = 3 }
    }
}
