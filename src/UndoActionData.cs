/// <summary>
/// Pairs an action string with a data string for one undo step.
/// </summary>
public class UndoActionData
{
    public string action;
    public string data;
    public UndoActionData(string Action, string Data)
    {
        action = Action;
        data = Data;
    }
}
