namespace GalveVan.Logic.Category
{
    /// <summary>
    /// Raised when a category tree node is chosen, with the node's tag.
    /// </summary>
    public delegate void CategoryChosenHandler(NodeTag tag, bool refreshItemDetail);
}
