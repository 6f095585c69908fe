/// <summary>
/// Receives the reply of APIManager.RequestAITextHelp; isError tells whether answer is an error text.
/// </summary>
public interface IAIAnswerRecievable
{
    void AnswerRecieved(bool isError, string answer);
}
