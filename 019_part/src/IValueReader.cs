/// <summary>
/// Typed reader joining the state-reader and refresh contracts, whose new ReadValue hides the
/// object version and returns T.
/// </summary>
internal interface IValueReader<T> : IStateReader, IRefreshable
{
    new T ReadValue();
}
