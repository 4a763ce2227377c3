namespace DataGridViewCustom
{
    /// <summary>
    /// Represents the method used for data grid visualization.
    /// </summary>
    public enum DataGridVisualizationMethod
    {
        /// <summary>
        /// The data is visualized using a log-based method.
        /// </summary>
        UseLog,

        /// <summary>
        /// The data is visualized using query parameters.
        /// </summary>
        UseQueryParameters
    }
}
