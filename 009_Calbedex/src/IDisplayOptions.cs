using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IDisplayOptions
{
    bool GetShowGrid();
    void SetShowGrid(bool value);
    bool GetShowLabels();
    void SetShowLabels(bool value);
    bool GetShowHidden();
    void SetShowHidden(bool value);
}
