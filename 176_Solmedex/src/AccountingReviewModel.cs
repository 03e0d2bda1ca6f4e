/*
 * Combines an Acc_Coding list, a list of DocumentDetailReview rows, and two single
 * DocumentDetailReview objects named Previous and Summary. The constructor creates all four as
 * non-null instances.
 */
using QuameTia;
using System.Collections.Generic;

public class AccountingReviewModel
{
    public AccountingReviewModel()
    {
        CodingList = new List<Acc_Coding>();
        DetailList = new List<DocumentDetailReview>();
        Previous = new DocumentDetailReview();
        Summary = new DocumentDetailReview();
    }

    public List<Acc_Coding> CodingList { get; set; }

    public List<DocumentDetailReview> DetailList { get; set; }

    public DocumentDetailReview Previous { get; set; }

    public DocumentDetailReview Summary { get; set; }
}
