/*
 * Declares the delegate signatures WazAwardControl uses for context-menu actions and for exporting
 * a Log.
 */
using DataGridViewCustom;
using DXCCControl;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using System.Windows.Forms;

namespace AwardControl
{
    public partial class WazAwardControl : BaseControl
    {
        #region Delegates
        /// <summary>
        /// Passes the chosen action string with the qsoId it targets.
        /// </summary>
        public delegate void ContextMenuClickHandler(string action, string qsoId);
        /// <summary>
        /// Takes the Log to export.
        /// </summary>
        public delegate void ExportToAdifHandler(Log tempLog);
        public delegate void ExportToCsvHandler(Log tempLog);
        #endregion
    }
}
