/*
 * Holds award definitions and finds them by exact code, by sponsor, or by one entry of a
 * comma-separated alias list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class Awards : List<Award>
    {
        public Awards()
        {

        }

        /// <summary>
        /// Returns the first exact code match. A miss returns a new Award that is not added to the
        /// list.
        /// </summary>
        public Award GetByAwardCode(string awardCode)
        {
            foreach (Award award in this)
            {
                if (award.AwardCode == awardCode)
                    return award;
            }
            return new Award();
        }
        /// <summary>
        /// The returned list is new, but it holds the same Award instances as this one.
        /// </summary>
        public Awards GetBySponsor(AwardSponsorEnum sponsor)
        {
            Awards retAwards = new Awards();
            foreach (Award award in this)
            {
                if (award.AwardSponsor == sponsor)
                    retAwards.Add(award);
            }
            return retAwards;
        }
        public Award GetByAlias(string alias)
        {
            Award selectedAward = new Award();
            try
            {
                foreach (Award award in this)
                {
                    // The whole alias string is trimmed before splitting, but the pieces are not.
                    // For example, "A, B" splits into "A" and " B", so searching for "B" misses.
                    // The loop does not stop at a match, so the last matching award is cloned. Any
                    // exception, such as a null alias, is swallowed and leaves an empty Award as
                    // the result.
                    if (award.AwardAlias.Trim().ToUpper().Split(',').ToList().Contains(alias.Trim().ToUpper()))
                        selectedAward = (Award)award.Clone();
                }
            }
            catch { }
            return selectedAward;
        }

    }
}
