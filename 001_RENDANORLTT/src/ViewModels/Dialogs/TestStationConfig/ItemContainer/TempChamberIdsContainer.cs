/*
 * Holds available and assigned TempChamber ID strings, with entries built by
 * TempChamberIdItemListFactory.
 */
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemContainer
{
    public class TempChamberIdsContainer : ItemsContainer<string>
    {      
        public TempChamberIdsContainer(List<string> availableItems, List<string> assignedItems)
            : base(availableItems, assignedItems, new TempChamberIdItemListFactory())
        {

        }

        public TempChamberIdItemList GetItem(string tempChamberId)
        {
            // Returns null when no entry matches; a match that isn't a TempChamberIdItemList fails
            // the cast.
            return (TempChamberIdItemList)ItemsList.Where(x => x.Item.Equals(tempChamberId)).FirstOrDefault();
        }

        public bool IsANewItem(string tempChamberId)
        {
            // True when no entry's Item equals the ID, compared case-sensitively.
            return ItemsList.Where(x => x.Item.Equals(tempChamberId)).FirstOrDefault() == null;
        }       
    }
}
