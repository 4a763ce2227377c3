/*
 * Stores per-column view settings and looks up or records column widths by name, ignoring case.
 * GetWidth and SetWidth both search for a matching ColumnName and append a new entry when none is
 * found, so the list grows as new columns are asked about. Whenever no positive width is
 * available, 50 is the width used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class ClusterViewConfigurations : List<ClusterViewConfiguration>, ICloneable
    {
        
        #region Constructors

        public ClusterViewConfigurations()
        {
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Each entry is cloned, so changes to the copy do not reach this list's configurations.
        /// </summary>
        public object Clone()
        {
            ClusterViewConfigurations newConfigurations = new ClusterViewConfigurations();
            foreach (ClusterViewConfiguration configuration in this)
            {
                newConfigurations.Add((ClusterViewConfiguration)configuration.Clone());
            }
            return newConfigurations;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the stored width when it is positive. Otherwise it stores and returns
        /// actualWidth if that is positive, else 50. Example: GetWidth("Call", 0) with no entry
        /// appends Call with width 50 and returns 50.
        /// </summary>
        public int GetWidth(String columnName, int actualWidth)
        {
            try
            {
                ClusterViewConfiguration item;
                foreach (ClusterViewConfiguration configuration in this)
                {
                    // Names are compared after ToUpper, so "call" and "CALL" reach the same entry,
                    // and only the first match is used.
                    if (configuration.ColumnName.ToUpper() == columnName.ToUpper())
                    {
                        if (configuration.ColumnWidth > 0)
                        {
                            return configuration.ColumnWidth;
                        }
                        else
                        {
                            if (actualWidth > 0)
                            {
                                configuration.ColumnWidth = actualWidth;
                                return configuration.ColumnWidth;
                            }
                            else
                            {
                                configuration.ColumnWidth = 50;
                                return configuration.ColumnWidth;
                            }
                        }
                    }
                }
                // No entry has this name, so the column is recorded and later calls find it.
                item = new ClusterViewConfiguration();
                item.ColumnName = columnName;

                if (actualWidth > 0)
                {
                    item.ColumnWidth = actualWidth;
                    this.Add(item);
                    return item.ColumnWidth;
                }
                else
                {
                    item.ColumnWidth = 50;
                    this.Add(item);
                    return item.ColumnWidth;
                }
            }
            catch
            {
                // On failure an entry is still appended holding the raw actualWidth, while 50 is
                // returned.
                ClusterViewConfiguration item = new ClusterViewConfiguration();
                item.ColumnName = columnName;
                item.ColumnWidth = actualWidth;
                this.Add(item);
                return 50;
            }
        }

        /// <summary>
        /// Only a positive width updates a matching entry. Otherwise a new entry is appended with
        /// that width, or with 50 when the width is not positive. Exceptions are swallowed.
        /// </summary>
        public void SetWidth(String columnName, int actualWidth)
        {
            try
            {
                ClusterViewConfiguration item;
                foreach (ClusterViewConfiguration configuration in this)
                {
                    if (configuration.ColumnName.ToUpper() == columnName.ToUpper() && actualWidth > 0)
                    {
                        configuration.ColumnWidth = actualWidth;
                        return;
                    }
                }
                item = new ClusterViewConfiguration();
                item.ColumnName = columnName;

                if (actualWidth > 0)
                {
                    item.ColumnWidth = actualWidth;
                    this.Add(item);
                    return;
                }
                else
                {
                    item.ColumnWidth = 50;
                    this.Add(item);
                    return;
                }
            }
            catch
            {
            }
        }

        public void Init()
        {

        }

        #endregion


    }
}
