/*
 * Records one DXCC entity, identified by code and name, with four StatusItem slots for mixed,
 * phone, CW and digital, and collects these records in a list that can be searched by code. The
 * code is kept as a string, so lookups compare text and "1" won't match "001". All slots start
 * initialised, so a new entry can be read at once without null checks. GetByDxcc returns the first
 * exact match and throws when none exists.
 */
using System;
using System.Collections.Generic;

namespace GalvoTra.BE
{
    public class MissingCountry
    {
        private string dxcc = string.Empty;
        private string countryName = string.Empty;
        private StatusItem mixed = new StatusItem();
        private StatusItem phone = new StatusItem();        
        private StatusItem cw = new StatusItem();
        private StatusItem digital = new StatusItem();

        public MissingCountry()
        {
        }

        public string CountryName
        {
            get { return countryName; }
            set { countryName = value; }
        }

        public string Dxcc
        {
            get { return dxcc; }
            set { dxcc = value; }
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

    public class MissingCountries : List<MissingCountry>
    {

        public MissingCountries()
        {
        }

        /// <summary>
        /// No placeholder is returned on a miss, so callers that may ask for an absent code must
        /// catch the exception; with duplicate codes, the earliest entry wins.
        /// </summary>
        public MissingCountry GetByDxcc(string dxcc)
        {
            foreach (MissingCountry missingCountry in this)
            {
                if (missingCountry.Dxcc == dxcc)
                    return missingCountry;
            }

            throw new Exception("Item not found");
        }
    }
}
