/*
 * Pairs a selected Identity with an entity name; the constructor sets both, and both remain
 * publicly settable.
 */
using static AlvaFen.Entities.VirtualEntities;

namespace DocumentManager.Page
{
    public class EntitySelection
    {
        public Identity SelectedItem { get; set; }
        public string EntityName { get; set; }
        public EntitySelection(Identity item, string itemName)
        {
            SelectedItem = item;
            EntityName = itemName;
        }
    }
}
