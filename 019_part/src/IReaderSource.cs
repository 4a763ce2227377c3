/// <summary>
/// Sources that open untyped state readers, plus a generic variant whose GetEnumerator returns
/// typed value readers.
/// </summary>
internal interface IReaderSource
{
    IStateReader OpenReader();
}

internal interface ICursorSource<T> : IReaderSource
{
    IValueReader<T> GetEnumerator();
}
