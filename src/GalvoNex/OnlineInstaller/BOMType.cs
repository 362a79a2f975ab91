namespace GalvoNex.OnlineInstaller
{
    /// <summary>
    /// Manually Defined Model of BOM Types
    /// </summary>
    public enum BOMType
    {
        /// <summary>
        /// Default zero value, meaning no byte-order mark.
        /// </summary>
        None,
        UTF_8,
        UTF_16_LE, UTF_16_BE,
        UTF_32_LE, UTF_32_BE,
        UTF_7, UTF_1, UTF_EBCDIC, GB_18030, SCSU, BOCU_1, BOCU_1_FF
    }
}
