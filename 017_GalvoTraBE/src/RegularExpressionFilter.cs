/*
 * Describes one named colour rule: a set of regular expressions and the back and fore colours to
 * use when a value matches any of them. MatchRule tests the patterns in turn, and everything else
 * is stored through data contract members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Drawing;

namespace GalvoTra.BE
{
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class RegularExpressionFilter : ICloneable
    {
        bool enabled;
        /// <summary>
        /// Each new instance gets a fresh id. Clone keeps the same id, and a data contract
        /// deserializer restores the stored one.
        /// </summary>
        Guid ruleId = Guid.NewGuid();
        string ruleDescription = string.Empty;
        List<string> regularExpressionValue = new List<string>();
        Color backColor = Color.Orange;
        Color foreColor = Color.Black;

        public RegularExpressionFilter()
        {
        }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(ruleDescription)) return "New rule";
            else return ruleDescription;
        }

        /// <summary>
        /// Returns true at the first pattern that matches anywhere in inputValue, ignoring case and
        /// culture, with the dot also matching newlines. Empty patterns are skipped. An invalid
        /// pattern or a null input throws inside the try and the loop moves on, so a null input
        /// gives false. Enabled is not read here.
        /// </summary>
        public bool MatchRule(string inputValue)
        {
            foreach (string rule in RegularExpressionValue)
            {
                try
                {
                    if (string.IsNullOrEmpty(rule)) continue;

                    RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant;

                    Regex regex1 = new Regex(rule, options);

                    if (regex1.Match(inputValue).Success)
                    {
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        [DataMember]
        public Guid RuleId
        {
            get { return ruleId; }
            set { ruleId = value; }
        }

        [DataMember]
        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        [DataMember]
        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        #region ICloneable Members

        public virtual object Clone()
        {
            // Shallow copy: the clone shares its pattern list with the original.
            return MemberwiseClone() as RegularExpressionFilter;
        }

        #endregion

        [DataMember]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        [DataMember]
        public string RuleDescription
        {
            get { return ruleDescription; }
            set { ruleDescription = value; }
        }

        [DataMember]
        public List<string> RegularExpressionValue
        {
            get { return regularExpressionValue; }
            set { regularExpressionValue = value; }
        }
    }
}
