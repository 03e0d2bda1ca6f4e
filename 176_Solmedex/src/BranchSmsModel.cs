/*
 * Collects Sms_Type, SmsTemplate and Sms_Field lists in one object. Each is initialised empty, so
 * a caller can enumerate them immediately.
 */
using QuameTia;
using System.Collections.Generic;

public class BranchSmsModel
{
    public BranchSmsModel()
    {
        TypeList = new List<Sms_Type>();
        TemplateList = new List<SmsTemplate>();
        FieldList = new List<Sms_Field>();
    }

    public List<Sms_Type> TypeList { get; set; }

    public List<SmsTemplate> TemplateList { get; set; }

    public List<Sms_Field> FieldList { get; set; }
}
