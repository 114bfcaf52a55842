using System;
using System.Collections.Generic;

public interface ISyncOptions
{
    bool IsEnabled();

    void SetEnabled(bool isEnabled);

    bool IsAutoSave();

    void SetAutoSave(bool isAutoSave);

    bool IsCompact();

    void SetCompact(bool isCompact);
}
