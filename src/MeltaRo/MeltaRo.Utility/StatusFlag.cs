namespace MeltaRo.Utility
{
    /// <summary>
    /// Status of a software entry or download link
    /// </summary>
    public enum StatusFlag { Valid = 1 }
}
