/*
 * Declares a small cursor contract: a record set opens a typed cursor that steps with MoveNext,
 * exposes its current item, resets and can be released.
 */
using System.Windows.Forms;
using GalvoTra.BE;
using GalvoTra.Storage;

internal interface ICursor
{
    bool MoveNext();
    object CurrentValue();
    void Reset();
}
internal interface IReleasable
{
    void Release();
}
internal interface ICursorSource
{
    ICursor OpenCursor();
}
internal interface IRecordCursor<TItem> : ICursor, IReleasable
{
    [System.Runtime.CompilerServices.SpecialName]
    TItem CurrentValue();

}
internal interface IRecordSet<TItem> : ICursorSource
{
    IRecordCursor<TItem> GetEnumerator();
}
