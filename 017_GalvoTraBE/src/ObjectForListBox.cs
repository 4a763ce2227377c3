using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Item shown in a list box, pairing a description with an object.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class ObjectForListBox : ICloneable
    {
        #region Members

        private object theItem;
        private string description = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the ObjectForListBox class.
        /// </summary>
        public ObjectForListBox() { }

        /// <summary>
        /// The object is stored by reference, so changes to it are seen through this entry.
        /// </summary>
        public ObjectForListBox(string theDescription, object theObject) 
        {
            description = theDescription;
            theItem = theObject;
        }

        /// <summary>
        /// The list box shows this text, so Description is what the user sees for the entry.
        /// </summary>
        public override string ToString()
        {
            return description;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Text shown in the list box.
        /// </summary>
        [DataMember()]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Object associated with the description.
        /// </summary>
        [DataMember()]
        public object TheItem
        {
            get { return this.theItem; }
            set { this.theItem = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a nedw copy cloced from the object
        /// </summary>
        /// <returns>
        /// The ned object copy
        /// </returns>
        public object Clone()
        {

            // MemberwiseClone is shallow, so the copy shares the same TheItem object.
            return this.MemberwiseClone() as ObjectForListBox;
        }

        #endregion
    }


}
