/*
 * Holds the serializable placement settings for one item on a label: name, caption, field
 * identifier, integer X and Y, integer size and a boolean flag, all exposed as data-contract
 * properties with no logic.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class LabelInformation
    {
        /// <summary>
        /// The string fields start as empty strings rather than null, so a new instance reads ""
        /// until a value is set.
        /// </summary>
        private string labelName = string.Empty;
        private string labelCaption = string.Empty;
        private string fieldId = string.Empty;
        /// <summary>
        /// X, Y and Size start at 0 and the setters accept any int, including negatives, with no
        /// range check.
        /// </summary>
        private int x;
        private int y;
        private bool showIfEmpty;
        private int size;

        public LabelInformation()
        { }

        [DataMember]
        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        [DataMember]
        public bool ShowIfEmpty
        {
            get { return showIfEmpty; }
            set { showIfEmpty = value; }
        }
        [DataMember]
        public int Y
        {
            get { return y; }
            set { y = value; }
        }
        [DataMember]
        public int X
        {
            get { return x; }
            set { x = value; }
        }
        [DataMember]
        public string FieldId
        {
            get { return fieldId; }
            set { fieldId = value; }
        }
        [DataMember]
        public string LabelCaption
        {
            get { return labelCaption; }
            set { labelCaption = value; }
        }
        [DataMember]
        public string LabelName
        {
            get { return labelName; }
            set { labelName = value; }
        }
    }
}
