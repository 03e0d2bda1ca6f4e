/// <summary>
/// Carries a token and its signature data as a pair of settable strings.
/// </summary>
public class MelliBeforeVerify
{
    public string Token { get; set; }
    public string SignData { get; set; }

    public MelliBeforeVerify()
    {
    }
}
