/*
 * Records one form's saved window placement: the class name or id it belongs to, its location,
 * size and window state, plus an Open flag. WindowPositions looks these entries up by ClassName
 * and fills them from live forms.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class WindowPosition
    {
        private FormWindowState winState = System.Windows.Forms.FormWindowState.Normal;
        private bool open = false;
        private string className = string.Empty;
        private Point location = new Point(0, 0);
        private Size formSize = new Size(0, 0);

        /// <summary>
        /// Open has no DataMember attribute, so data-contract serialization neither writes nor
        /// reads it and it is not kept between sessions.
        /// </summary>
        public bool Open
        {
            get { return this.open; }
            set { this.open = value; }
        }

        [DataMember]
        public FormWindowState WinState
        {
            get { return this.winState; }
            set { this.winState = value; }
        }
        [DataMember]
        public Size FormSize
        {
            get { return this.formSize; }
            set { this.formSize = value; }
        }
        [DataMember]
        public string ClassName
        {
            get { return this.className; }
            set { this.className = value; }
        }
        [DataMember]
        public Point Location
        {
            get { return this.location; }
            set { this.location = value; }
        }
    }
}
