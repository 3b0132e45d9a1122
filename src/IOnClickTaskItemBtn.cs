/// <summary>
/// Receives a task item's run and receive actions, each given the task's JSON.
/// </summary>
public interface IOnClickTaskItemBtn
{
    void ToRun(JSONObject taskInfo);
    void ToReceive(JSONObject taskInfo);
}
