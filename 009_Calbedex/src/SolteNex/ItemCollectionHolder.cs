/*
 * Holds a hidden flag and two lists assigned by callers, and exposes them through IHostServices.
 * The setters store the caller's list references, so the getters return null until they are set.
 * GetItems and IsAvailable simply forward to GetItems2 and the hidden flag.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolteNex
{
    public sealed class ItemCollectionHolder : IHostServices
    {
        private bool hidden;

        private List<PropertyDefinition> items;

        private List<Attachment> related;

        public bool GetHidden()
        {
            return hidden;
        }

        public void SetHidden(bool changed)
        {
            hidden = changed;
        }

        public List<PropertyDefinition> GetItems2()
        {
            return items;
        }

        public void SetItems(List<PropertyDefinition> newLeafModels)
        {
            items = newLeafModels;
        }

        public List<Attachment> GetRelated()
        {
            return related;
        }

        public void SetRelated(List<Attachment> newAllModels)
        {
            related = newAllModels;
        }

        public List<PropertyDefinition> GetItems()
        {
            return GetItems2();
        }

        public int GetIndex(Identifier2 id)
        {
            // Finds the first item whose GetId() == id and returns its GetColumnWidth() value, or
            // -1 when no item matches. FirstOrDefault throws if the items list was never set.
            return GetItems2().FirstOrDefault((PropertyDefinition model) => model.GetId() == id)?.GetColumnWidth() ?? (-1);
        }

        public bool IsAvailable()
        {
            // Returns the hidden flag unchanged, so "available" equals "hidden" here.
            return GetHidden();
        }

        public List<ICalbedexUser> GetTypes()
        {
            // Every element of related must implement ICalbedexUser, or Cast throws on
            // enumeration.
            return GetRelated().Cast<ICalbedexUser>().ToList();
        }
    }
}
