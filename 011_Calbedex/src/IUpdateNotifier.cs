/*
 * Change notification through add and remove handler methods, plus status text, options, source
 * and target strings, named view settings with an out flag, and selection by number or by string.
 */
using System;
using System.Collections.Generic;

public interface IUpdateNotifier
{
    void AddChangedHandler(EventHandler<EventArgs> p0);

    void RemoveChangedHandler(EventHandler<EventArgs> p0);

    string GetStatusText();

    ak GetOptions();

    string GetSource();

    string GetTarget();

    List<KeyValuePair<string, IViewSettings>> GetViewSettings(out bool p0);

    void SetSelected(long p0);

    void SetSelected(string p0);
}
