/*
 * Creates any containers from a list of names that are missing under a root item, and returns a
 * ContainerItem.
 */
using System.Collections.Generic;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.ItemObjectSupport
{
    public interface IContainerItemCreator
    {
        ContainerItem CreateContainerItemsIfMissingInListOfNames(IList<string> containerItemNames, ContainerItem rootItem);
    }
}
