/*
 * Makes sure a path of nested folder containers exists under a root, and returns the deepest one.
 */
using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.ItemObjectSupport
{
    [InjectedSingleton]
    public class ContainerItemCreator : IContainerItemCreator
    {
        readonly IItemObjectFactory _itemObjectFactory;

        public ContainerItemCreator(IItemObjectFactory itemObjectFactory)
        {
            _itemObjectFactory = itemObjectFactory;
        }

        /// <summary>
        /// Follows the names through existing containers, expanding the root and each one found,
        /// until a name is missing. The remaining names are created as new folders, each nested in
        /// the previous one. Example: for [A, B, C] where A and B exist, C is created inside B and
        /// returned. An empty list returns the root.
        /// </summary>
        public ContainerItem CreateContainerItemsIfMissingInListOfNames(IList<string> containerItemNames, ContainerItem rootItem)
        {
            rootItem.IsExpanded = true;
            var lastFoundIndex = -1;
            for (var i = 0; i < containerItemNames.Count; i++)
            {
                var containerItem = rootItem.FindContainerByName(containerItemNames[i]);
                if (containerItem == null)
                    break;
                containerItem.IsExpanded = true;
                rootItem = containerItem;
                lastFoundIndex = i;
            }
            var currentParent = rootItem;
            for (var j = lastFoundIndex + 1; j < containerItemNames.Count; j++)
            {
                var containerItem = _itemObjectFactory.CreateContainerItem(containerItemNames[j], ContainerTypes.Folder);
                currentParent.Items.Add(containerItem);
                currentParent = containerItem;
            }
            return currentParent;
        }
    }
}
