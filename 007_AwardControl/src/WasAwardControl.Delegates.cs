/*
 * Declares the public callback signatures of WasAwardControl: a context-menu action with a QSO id,
 * and ADIF or CSV export of a Log.
 */
using System.Drawing.Printing;
using DataGridViewCustom;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Storage;
using Color = System.Drawing.Color;

namespace AwardControl
{
    public partial class WasAwardControl : BaseControl
    {
        public delegate void ContextMenuClickHandler(string action, string qsoId);

        public delegate void ExportToAdifHandler(Log tempLog);

        public delegate void ExportToCsvHandler(Log tempLog);
    }
}
