/*
 * Processes an item list into a view-settings sink within a button context.
 */
using System.Collections.Generic;

internal interface IDataProcessor
{
  void Process(IViewSettingsSink sink, ButtonContext context, List<aez> items);
}
