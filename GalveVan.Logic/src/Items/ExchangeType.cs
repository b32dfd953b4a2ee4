namespace GalveVan.Logic.Items
{
    public enum ExchangeType
    {
        /// <summary>
        /// Numbered explicitly; NONE is 3 and marks no exchange.
        /// </summary>
        LORBEFEN = 0,
        TAOBAO = 1,
        PAIPAI = 2,
        NONE = 3,
        /// <summary>
        /// The own (LORBEFEN) format is read field by field from strings, so it is the same value.
        /// </summary>
        STRING_TO_OBJECT = LORBEFEN,
    }
}
