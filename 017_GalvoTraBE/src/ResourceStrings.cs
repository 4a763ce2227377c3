/*
 * Holds localized text entries keyed by culture name and key, and looks up the entry for the
 * current thread's UI culture.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class ResourceString 
    {
        private string culture = string.Empty;
        private string key = string.Empty;
        private string value = string.Empty;

        public ResourceString()
        { }

        [DataMember]
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        [DataMember]
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        [DataMember]
        public string Culture
        {
            get { return culture; }
            set { culture = value; }
        }
    }
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class ResourceStrings : List<ResourceString>
    {
        public ResourceStrings()
        {
        }

        public string GetString(string key)
        {
            try
            {
                for(int i = 0; i < this.Count;i++)
                {
                    // Culture name and key must both match exactly and case-sensitively, so an
                    // entry for "de" is not found when the UI culture is "de-DE"; the first match
                    // wins.
                    if (this[i].Culture == System.Threading.Thread.CurrentThread.CurrentUICulture.Name && key == this[i].Key)
                        return this[i].Value;
                }
                // A missing entry returns a readable placeholder text rather than null, so callers
                // can display the result directly.
                return "Key<" + key + "> does not exist for thread lang<" + System.Threading.Thread.CurrentThread.CurrentUICulture.Name + ">";
            }
            catch
            {
                return "Key<" + key + "> does not exist";
            }
        }
    }
}
