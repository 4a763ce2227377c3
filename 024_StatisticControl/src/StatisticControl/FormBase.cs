namespace StatisticControl
{
    /// <summary>
    /// The assembly's own form base: the shared one, whose Fix corrects the splitters of a scaled
    /// form.
    /// </summary>
    public class FormBase : GalvoTra.Common.FormBase
    {
    }
}
