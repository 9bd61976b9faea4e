namespace MeltaRo.Utility
{
    /// <summary>
    /// Status of a record, stored as its number
    /// </summary>
    public enum StatusFlag
    {
        /// <summary>
        /// In use
        /// </summary>
        Valid = 1
    }
}
