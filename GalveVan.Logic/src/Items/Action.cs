/*
 * Names the four kinds of item change passed to ItemUpdateHandler.
 */
using System;

namespace GalveVan.Logic.Items
{
    public enum Action
    {
        create,
        update,
        delete,
        updateImages,
    }
}
