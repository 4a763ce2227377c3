/*
 * Keeps an ordered list of regular-expression filters and tests input text against the enabled
 * ones, optionally returning the colors of the first filter that matches. Rules are edited by
 * RuleId through Update, Delete and SetEnabled, and Update and Clone store copies of filters
 * rather than the caller's objects.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Drawing;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class RegularExpressionFilters : List<RegularExpressionFilter>, ICloneable
    {
        public bool Initialized;
        public RegularExpressionFilters()
        {
        }

        public bool MatchRule(string inputValue, out Color foreColor, out Color backColor)
        {
            // These are the defaults returned when nothing matches or an error occurs: black text
            // on white.
            foreColor = Color.Black;
            backColor= Color.White;

            try
            {
                // Filters are tried in list order and, within a filter, rules in their stored
                // order; the first hit wins, so earlier filters take priority for colors.
                foreach (RegularExpressionFilter filter in this)
                {
                    if (filter.Enabled)
                    {
                        foreach (string rule in filter.RegularExpressionValue)
                        {
                            try
                            {
                                // The pattern is compiled on every call, case-insensitive and
                                // culture-invariant; Singleline lets '.' match newlines too.
                                Regex regEx = new Regex(rule, RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                                if (regEx.Match(inputValue).Success)
                                {
                                    foreColor = filter.ForeColor;
                                    backColor = filter.BackColor;
                                    return true;
                                }
                            }
                            catch(Exception ex)
                            {
                                GalvoTra.Common.LogWriter.Write(ex);
                                // An invalid pattern is logged and ends the whole search with
                                // false, so later rules and filters are not tried.
                                return false;
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Same scan as the color overload, but it only reports whether any enabled rule matches.
        /// </summary>
        public bool MatchRule(string inputValue)
        {
            try
            {
                foreach (RegularExpressionFilter filter in this)
                {
                    if (filter.Enabled)
                    {
                        foreach (string rule in filter.RegularExpressionValue)
                        {
                            try
                            {
                                Regex regEx = new Regex(rule, RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                                if (regEx.Match(inputValue).Success)
                                    return true;
                            }
                            catch (Exception ex)
                            {
                                GalvoTra.Common.LogWriter.Write(ex);
                                return false;
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                GalvoTra.Common.LogWriter.Write(ex);
                return false;
            }
        }

        public object Clone()
        {
            // Each filter is cloned through its own Clone; if one throws, the error is dropped and
            // the filters copied so far are returned.
            RegularExpressionFilters filters = new RegularExpressionFilters();

            try
            {
                foreach (RegularExpressionFilter filter in this)
                {
                    filters.Add((RegularExpressionFilter)filter.Clone());
                }
            }
            catch
            {
            }
            return filters;
        }
        public void Update(RegularExpressionFilter filter)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Replaces the first entry with the same RuleId in place, keeping its position; an
                // unknown id is appended at the end instead.
                if (this[i].RuleId == filter.RuleId)
                {
                    this[i] = (RegularExpressionFilter)filter.Clone();
                    return;
                }
            }

            this.Add((RegularExpressionFilter)filter.Clone());
        }

        public void Delete(Guid ruleId)
        {
            // Scanning from the end, only the last entry with this RuleId is removed; an unknown
            // id leaves the list unchanged.
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i].RuleId == ruleId)
                {
                    this.RemoveAt(i);
                    return;
                }
            }
        }

        public void SetEnabled(Guid ruleId, bool enabled)
        {
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i].RuleId == ruleId)
                {
                    this[i].Enabled = enabled;
                    return;
                }
            }
        }
    }
}
