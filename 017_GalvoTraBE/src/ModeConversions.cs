/*
 * Translates mode names between the internal form and the V2 and V3 forms by scanning its
 * ModeConversion rows in order and returning the first matching row's value. When nothing matches,
 * or an exception such as one from a null input is raised, each converter returns its input
 * unchanged, and the list variant returns an empty list. The matching rules differ by method:
 * InternalToV2 and V3ToInternal trim and upper-case their input, while InternalToV3, V2ToInternal
 * and V3ToInternalList compare it as given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class ModeConversions : List<ModeConversion>
    {
        public ModeConversions()
        {
        }

        public string InternalToV2(string mode)
        {
            try
            {
                foreach (ModeConversion convMode in this)
                {
                    // " cw " becomes "CW" before the comparison, so only rows whose Mode is
                    // already upper case can match.
                    if (mode.Trim().ToUpper() == convMode.Mode)
                        return convMode.ModeV2;
                }
                return mode;
            }
            catch
            {
                return mode;
            }
        }

        public string InternalToV3(string mode, out string subModeV3)
        {
            // Cleared first so that it is empty on a miss or an exception; on a hit it carries
            // that row's SubModeV3.
            subModeV3 = string.Empty;
            try
            {
                foreach (ModeConversion convMode in this)
                {
                    // No trimming or case folding here, so "cw" won't match a row with Mode "CW".
                    if (convMode.Mode == mode)
                    {
                        subModeV3 = convMode.SubModeV3;
                        return convMode.ModeV3;
                    }
                }
                return mode;
            }
            catch
            {
                return mode;
            }
        }

        public string V2ToInternal(string modeV2)
        {
            try
            {
                // Repeated internal names are dropped, but only the first entry is used, so the
                // result is the first row whose ModeV2 equals modeV2.
                List<string> matchList = new List<string>();

                foreach (ModeConversion conMode in this)
                {
                    if (conMode.ModeV2 == modeV2 && !matchList.Contains(conMode.Mode))
                        matchList.Add(conMode.Mode);
                }

                if (matchList.Count >= 1)
                    return matchList[0];
                else
                    return modeV2;
            }
            catch
            {
                return modeV2;
            }
        }

        /// <summary>
        /// Tries three passes in order: mode and submode together, then mode when no submode was
        /// given, then mode alone. For example, "psk" with "psk31" returns a row with ModeV3 "PSK"
        /// and SubModeV3 "PSK31" if one exists. Otherwise the second pass is skipped because a
        /// submode was given, and the third pass returns the first "PSK" row.
        /// </summary>
        public string V3ToInternal(string modeV3, string subModeV3)
        {
            try
            {
                // match v3 mode and submode
                foreach (ModeConversion convMode in this)
                {
                    // The null check keeps a missing submode from reaching Trim.
                    if (convMode.ModeV3 == modeV3.Trim().ToUpper() && subModeV3 != null && subModeV3.Trim().ToUpper() == convMode.SubModeV3)
                        return convMode.Mode;
                }

                // match v3
                foreach (ModeConversion convMode in this)
                {
                    if (convMode.ModeV3 == modeV3.Trim().ToUpper() && string.IsNullOrEmpty(subModeV3))
                        return convMode.Mode;
                }

                // match v3 with same name
                foreach (ModeConversion convMode in this)
                {
                    if (convMode.ModeV3 == modeV3.Trim().ToUpper())
                        return convMode.Mode;
                }

                return modeV3;
            }
            catch
            {
                return modeV3;
            }
        }

        /// <summary>
        /// Uses exact comparison; the result holds each internal name once, in row order, and is
        /// empty when nothing matches.
        /// </summary>
        public List<string> V3ToInternalList(string modeV3)
        {
            try
            {
                List<string> matchList = new List<string>();

                foreach (ModeConversion conMode in this)
                {
                    if (conMode.ModeV3 == modeV3 && !matchList.Contains(conMode.Mode))
                        matchList.Add(conMode.Mode);
                }

                return matchList;
            }
            catch
            {
                return new List<string>();
            }
        }
    }
}
