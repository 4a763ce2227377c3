// Stand-in for ObjectListView's renderer (not served): LogOMUI.FormStatistics only creates a
// BaseRenderer in its designer code and never hands it to a list, so the type has no members.
// Written from its caller only.
namespace BrightIdeasSoftware
{
    public class BaseRenderer
    {
    }
}
