namespace GalveVan.Logic.Items
{
    /// <summary>
    /// Callback signature that reports a file name together with a network error string.
    /// </summary>
    public delegate void NetTransferNotify(string filename, string netError); 
}
