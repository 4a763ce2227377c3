/*
 * Defines a set of eleven macro strings, F1String to F11String, with only the first and ninth
 * prefilled, plus a serializable list type that holds such sets. The properties read and write
 * their fields without any checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class WinkeyerMacro : ICloneable
    {
        /// <summary>
        /// The default texts contain {CALL} tokens. This class stores them as literal text and does
        /// no substitution of its own.
        /// </summary>
        private string f1String = "CQ CQ CQ {CALL} {CALL} TEST";
        /// <summary>
        /// Unused keys default to an empty string rather than null, so a freshly created instance
        /// can be appended to or compared without a null check until a setter stores null.
        /// </summary>
        private string f2String = string.Empty;
        private string f3String = string.Empty;
        private string f4String = string.Empty;
        private string f5String = string.Empty;
        private string f6String = string.Empty;
        private string f7String = string.Empty;
        private string f8String = string.Empty;
        private string f9String = "TU {CALL}";
        private string f10String = string.Empty;
        private string f11String = string.Empty;


        #region ICloneable Members
        /// <summary>
        /// Strings are immutable, so the shallow MemberwiseClone gives a copy that can be edited
        /// without affecting the original.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone() as WinkeyerMacro;
        }
        #endregion

        [DataMember]
        public string F1String
        {
            get { return f1String; }
            set { f1String = value; }
        }
        [DataMember]
        public string F2String
        {
            get { return f2String; }
            set { f2String = value; }
        }
        [DataMember]
        public string F3String
        {
            get { return f3String; }
            set { f3String = value; }
        }
        [DataMember]
        public string F4String
        {
            get { return f4String; }
            set { f4String = value; }
        }
        [DataMember]
        public string F5String
        {
            get { return f5String; }
            set { f5String = value; }
        }
        [DataMember]
        public string F6String
        {
            get { return f6String; }
            set { f6String = value; }
        }
        [DataMember]
        public string F7String
        {
            get { return f7String; }
            set { f7String = value; }
        }
        [DataMember]
        public string F8String
        {
            get { return f8String; }
            set { f8String = value; }
        }
        [DataMember]
        public string F9String
        {
            get { return f9String; }
            set { f9String = value; }
        }
        [DataMember]
        public string F10String
        {
            get { return f10String; }
            set { f10String = value; }
        }
        [DataMember]
        public string F11String
        {
            get { return f11String; }
            set { f11String = value; }
        }
    }
    /// <summary>
    /// A plain List of WinkeyerMacro with a collection data contract and no members of its own. Its
    /// entries are references, so changing an entry obtained from the list changes that same
    /// object.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class WinkeyerMacros : List<WinkeyerMacro>
    {
    }
}
