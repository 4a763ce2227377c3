/*
 * Declares delegate types nested in IotaAwardControl; both export handlers take a GalvoTra.BE.Log.
 */
using System.Windows.Forms;

namespace AwardControl
{
    public partial class IotaAwardControl : BaseControl
    {
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        /// <summary>
        /// Same signature as ExportToCsvHandler but a distinct type, so instances aren't assignable
        /// between them.
        /// </summary>
        public delegate void ExportToAdifHandler(GalvoTra.BE.Log tempLog);
        public delegate void ExportToCsvHandler(GalvoTra.BE.Log tempLog);
    }
}
