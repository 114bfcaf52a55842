using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IIssueRecord
{
    Identifier2 GetIssueId();
    void SetIssueId(Identifier2 id);
    string GetId();
    void SetId(string id);
    string GetTitle();
    void SetTitle(string title);
    bool IsClosed();
    void SetClosed(bool value);
    bool IsLocked();
    void SetLocked(bool value);
    bool IsArchived();
    void SetArchived(bool value);
    long? GetAssigneeId();
    void SetAssigneeId(long? id);
    List<PluginFeature> GetTypes();
    void SetTypes(List<PluginFeature> types);
    long? GetParentId();
    void SetParentId(long? id);
    bool IsPinned();
    void SetPinned(bool value);
}
