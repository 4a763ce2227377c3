/// <summary>
/// A single parameterless Refresh operation, also required of every typed value reader.
/// </summary>
internal interface IRefreshable
{
    void Refresh();
}
