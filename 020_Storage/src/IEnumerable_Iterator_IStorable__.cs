using System.Collections.Generic;

#region Parent Iterator
internal interface IIterator
{
    bool MoveNext();

    object GetCurrent();

    void Reset();
}

/// <summary>
/// To be used by the <see cref="IEnumerable"/> interface rather than the <see cref="IEnumerator"/> interface.  
/// This is because the reset function on the <see cref="IEnumerator"/> is "useless" per Microsoft developers 
/// because it isn't widely implemented.
/// </summary>
internal interface IRefreshable
{
    /// <summary>
    /// Reloads the contents on request, separately from Reset, which only starts the walk over.
    /// </summary>
    void Refresh();
}
#endregion

#region Parent Enumerator
internal interface IIteratorProvider
{
    IIterator GetIterator();
}

/// <summary>
/// Used to specifically let the <see cref="IEnumerable"/> interface get a <see cref="IEnumerator"/>.  
/// This type makes a small yet noticeable change to all calls to the <see cref="IEnumerable"/> interface 
/// where the generic type is needed.
/// 
/// <para>
/// Without this interface only one helper interface is needed instead of two and the type checking code 
/// gets merged into the <see cref="IEnumerable"/> type as well.  
/// This makes all calls to <see cref="IEnumerable{T}"/> require that generic type.  
/// Therefore this helper interface needs to exist.
/// </para>
/// </summary>
/// <typeparam name="T">The type used by the <see cref="IEnumerator"/>.</typeparam>
internal interface IItemCollection<T> : IIteratorProvider
{
    /// <summary>
    /// Returns the typed walker, while GetIterator from IIteratorProvider hands out the untyped
    /// one, so code without the generic type can still walk the records.
    /// </summary>
    IItemSource<T> GetEnumerator();
}
#endregion

#region Primary Iterator
internal interface IItemSource<T> : IIterator, IRefreshable
{
    /// <summary>
    /// This typed GetCurrent hides the object-returning one inherited from IIterator, so
    /// implementers must supply both, and callers through IIterator still get the boxed result.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    T GetCurrent();
}
#endregion
