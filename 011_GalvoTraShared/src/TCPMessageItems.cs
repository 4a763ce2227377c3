using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.Shared
{
    /// <summary>
    /// Payload for one TCP message
    /// </summary>
    [CollectionDataContract(Namespace = "http//GalvoTra/Shared")]
    [Serializable]
    public class TCPMessageItems : List<TCPMessageItem>
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public TCPMessageItems()
        {
         }
        #endregion
        #region Methods

        /// <summary>
        /// Get one item of the payload by key
        /// </summary>
        /// <param name="key">Key of item</param>
        /// <returns>Item</returns>
        public TCPMessageItem GetByKey(string key)
        {
            // Linear scan in list order; with duplicate keys the first one added wins.
            foreach (TCPMessageItem item in this)
            {
                // Ordinal, case-sensitive comparison. A null key matches an item whose Key is
                // null.
                if (item.Key == key)
                {
                    return item;
                }
            }
            // Never returns null. An unknown key gives a fresh item with Valid false and default
            // values, so callers should check Valid. The new item is not added to the list.
            return new TCPMessageItem();
        }
        #endregion
    }
}
