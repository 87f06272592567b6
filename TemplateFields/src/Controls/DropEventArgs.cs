using System;
using AlvaFen.Database.Torlevia;

namespace TemplateFields.Controls
{
    /// <summary>
    /// Carries the field dragged out of the field panel and the pipeline database it belongs to.
    /// </summary>
    public class DropEventArgs : EventArgs
    {
        public DroppableField DroppedField { get; private set; }
        public string DbId { get; private set; }

        public DropEventArgs(DroppableField droppedField, string dbId)
        {
            DroppedField = droppedField;
            DbId = dbId;
        }
    }
}
