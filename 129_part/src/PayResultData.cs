/// <summary>
/// Holds a payment result's response code, token and description as plain strings.
/// </summary>
public class PayResultData
{
    public PayResultData()
    {
    }


    public string ResCode { get; set; }

    public string Token { get; set; }

    public string Description { get; set; }
}
