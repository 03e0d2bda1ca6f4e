/// <summary>
/// The Mellat gateway parameters carried beside a payment in a payment request
/// (Guest_WaitRegistration.RootReqPayment.bankparameter); no caller reads a member of it.
/// </summary>
public class MellatBank
{
}
