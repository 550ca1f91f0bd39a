/// <summary>
/// Lets callers write a string with SetText and read one with GetText.
/// </summary>
internal interface IBoard
{
    void SetText(string str);
    string GetText();
}
