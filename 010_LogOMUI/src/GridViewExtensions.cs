using System.Reflection;
using System.Windows.Forms;

public static class GridViewExtensions
{
    /// <summary>
    /// Finds a non-public instance property by name on the runtime type and sets it; the name is
    /// a hidden string, so where no such property is found nothing is set.
    /// </summary>
    public static void SetNonPublicProperty(this DataGridView grid, bool value)
    {
        grid.GetType()
            .GetProperty(StringTable.Get(1076335192), BindingFlags.Instance | BindingFlags.NonPublic)
            ?.SetValue(grid, value, null);
    }
}
