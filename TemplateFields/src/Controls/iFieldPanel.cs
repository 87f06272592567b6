/*
 * Declares the delegate and interface for a panel that raises BeforeDrop, AfterDrop and
 * BindCompleted events and holds a DroppedField and a DbId string.
 */
using System;
using AlvaFen.Database.Torlevia;

namespace TemplateFields.Controls
{
    public delegate void DropEventHandler(object o, DropEventArgs e);

    interface iFieldPanel
    {
        event DropEventHandler BeforeDrop;
        event DropEventHandler AfterDrop;

        event EventHandler BindCompleted;

        DroppableField DroppedField { get; set; }
        string DbId { get; set; }
    }
}
