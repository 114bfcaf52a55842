// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB.Events
{
public class DocumentClosingEventArgs : EventArgs
{
}
}
