/// <summary>
/// A OneStore command answer: its code (0 success), message and, when there is one, the parsed response.
/// </summary>
public class OS_RESULT
{
    public int result;
    public string message;
    public IapResponse.Response response;
}
