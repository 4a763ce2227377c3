/*
 * Tracks status per key in four StatusItem slots, one each for mixed, phone, CW and digital, and
 * gathers such entries in a list that can be searched by key. Every slot starts as a fresh
 * StatusItem, so reads never see null until a setter assigns one. GetByKey does an exact,
 * case-sensitive scan and throws when no entry matches, instead of returning a placeholder.
 */
using System;
using System.Collections.Generic;

namespace GalvoTra.BE
{
    public class MissingAward
    {
        private string key = string.Empty;
        private StatusItem mixed = new StatusItem();
        private StatusItem phone = new StatusItem();
        private StatusItem cw = new StatusItem();
        private StatusItem digital = new StatusItem();

        public MissingAward()
        {
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public StatusItem Mixed
        {
            get
            {
                return mixed;
            }
            set
            {
                mixed = value;
            }
        }

        public StatusItem Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
            }
        }        

        public StatusItem Cw
        {
            get
            {
                return cw;
            }
            set
            {
                cw = value;
            }
        }

        public StatusItem Digital
        {
            get
            {
                return digital;
            }
            set
            {
                digital = value;
            }
        }
    }

    public class MissingAwards : List<MissingAward>
    {

        public MissingAwards()
        {
        }

        /// <summary>
        /// Returns the first entry whose Key equals key, so a duplicate key later in the list is
        /// never reached; callers that may ask for an absent key must catch the exception.
        /// </summary>
        public MissingAward GetByKey(string key)
        {
            foreach (MissingAward missingAward in this)
            {
                if (missingAward.Key == key)
                    return missingAward;
            }

            throw new Exception("Item not found");
        }
    }
}
