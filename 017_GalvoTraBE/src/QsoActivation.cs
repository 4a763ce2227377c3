/*
 * Describes one reference inside an activation program: its code, descriptive texts and grouping,
 * the DXCC number, a validity window, scores, and lists of activator calls and grid squares. It is
 * stored through data contract members, ordered by its code and copied with a shallow clone. The
 * program class looks items up by code and date and returns such clones. The program also pushes
 * its own program code and custom flag into each item.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class QsoActivation : IComparable, ICloneable
    {
        bool customAward = false;
        string activationProgramCode = string.Empty;
        string activationCode = string.Empty;
        string activationCodeDescription = string.Empty;
        string activationCodeGroup = string.Empty;
        string activationCodeSubGroup = string.Empty;
        string activationNote = string.Empty;
        int dxcc = 0;
        bool valid = true;
        /// <summary>
        /// The window defaults to the widest possible range, so an item with no dates set matches
        /// any contact date in the program lookup.
        /// </summary>
        DateTime validFrom = DateTime.MinValue;
        DateTime validTo = DateTime.MaxValue;
        decimal activationScore = 0;
        decimal activationBonusScore = 0;

        List<string> activatorCalls = new List<string>();
        List<string> gridSquares = new List<string>();

        public QsoActivation()
        {
        }

        /// <summary>
        /// Only the program code and the item code are set; every other member keeps its default.
        /// </summary>
        public QsoActivation(string providedActivationProgram, string providedActivationCode)
        {
            activationProgramCode = providedActivationProgram;
            ActivationCode = providedActivationCode;
        }

        public override string ToString()
        {
            return activationCode + " - " + activationCodeDescription;
        }

        public string ToReference()
        {
            return activationProgramCode + " - " + activationCode;
        }

        /// <summary>
        /// Custom awards get a trailing plus so they can be told apart from a regular program with
        /// the same code; for example, code "ABC" with CustomAward true reads "ABC+". This property
        /// is computed and is not a DataMember, so it never appears in serialized data.
        /// </summary>
        public string RealProgramCode
        {
            get
            {
                if (customAward)
                {
                    return activationProgramCode + "+";
                }
                else return activationProgramCode;
            }
        }

        [DataMember]
        public string ActivationCode
        {
            get { return activationCode; }
            set { activationCode = value; }
        }

        [DataMember]
        public string ActivationProgramCode
        {
            get { return activationProgramCode; }
            set { activationProgramCode = value; }
        }

        [DataMember]
        public bool CustomAward
        {
            get { return customAward; }
            set { customAward = value; }
        }

        [DataMember]
        public string ActivationCodeDescription
        {
            get { return activationCodeDescription; }
            set { activationCodeDescription = value; }
        }

        [DataMember]
        public DateTime ValidFrom
        {
            get { return validFrom; }
            set { validFrom = value; }
        }

        [DataMember]
        public DateTime ValidTo
        {
            get { return validTo; }
            set { validTo = value; }
        }

        [DataMember]
        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        public bool IsEmpty
        {
            // True only when both codes are empty. In C#, concatenating null with a string gives
            // the other string, so null codes also count as empty.
            get { return ((ActivationProgramCode + ActivationCode).Length == 0); }
        }

        [DataMember]
        public string ActivationNote
        {
            get { return activationNote; }
            set { activationNote = value; }
        }

        [DataMember]
        public decimal ActivationScore
        {
            get { return activationScore; }
            set { activationScore = value; }
        }

        [DataMember]
        public decimal ActivationBonusScore
        {
            get { return activationBonusScore; }
            set { activationBonusScore = value; }
        }

        [DataMember]
        public string ActivationCodeSubGroup
        {
            get { return activationCodeSubGroup; }
            set { activationCodeSubGroup = value; }
        }

        [DataMember]
        public string ActivationCodeGroup
        {
            get { return activationCodeGroup; }
            set { activationCodeGroup = value; }
        }

        [DataMember]
        public int Dxcc
        {
            get { return dxcc; }
            set { dxcc = value; }
        }

        [DataMember]
        public List<string> ActivatorCalls
        {
            get { return activatorCalls; }
            set { activatorCalls = value; }
        }

        [DataMember]
        public List<string> GridSquares
        {
            get { return gridSquares; }
            set { gridSquares = value; }
        }

        public object Clone()
        {
            // MemberwiseClone is shallow: the copy shares the ActivatorCalls and GridSquares lists
            // with the original, so adding to one copy's list changes both.
            QsoActivation result = (QsoActivation)this.MemberwiseClone();
            return result;
        }

        public int CompareTo(object obj)
        {
            // Sorting compares ActivationCode with string.CompareTo, which is culture-sensitive. A
            // null argument or an argument of another type throws, so a mixed list cannot be
            // sorted.
            QsoActivation temp = (QsoActivation)obj;
            if (obj is QsoActivation)
            {
                return this.activationCode.CompareTo(((QsoActivation)obj).activationCode);
            }
            throw new ArgumentException("Object is not a Temperature");
        }
    }
}
