/// <summary>
/// Whether a dialog's text reads as a message or a question.
/// </summary>
public enum DialogMessageType
{
    MESSAGE,
    QUESTION
}
