/// <summary>
/// Untyped reader contract with a readiness check, a value read as object, and a reset.
/// </summary>
internal interface IStateReader
{
    bool IsReady();
    object ReadValue();
    void Reset();
}
