/// <summary>
/// Item record exposed as explicit get_ and set_ method pairs for the ID, name and number, the
/// visible, shared, read-only and hidden flags, nullable parent and source IDs, and a list of
/// ModuleKind children. The nullable IDs let an item have no parent or no source.
/// </summary>
public interface IItemDetails {
    EntityId get_Id();
    void set_Id(EntityId value);
    string get_Name();
    void set_Name(string value);
    string get_Number();
    void set_Number(string value);
    bool get_IsVisible();
    void set_IsVisible(bool value);
    bool get_IsShared();
    void set_IsShared(bool value);
    bool get_IsReadOnly();
    void set_IsReadOnly(bool value);
    System.Nullable<long> get_ParentId();
    void set_ParentId(System.Nullable<long> value);
    System.Collections.Generic.List<ModuleKind> get_Children();
    void set_Children(System.Collections.Generic.List<ModuleKind> value);
    System.Nullable<long> get_SourceId();
    void set_SourceId(System.Nullable<long> value);
    bool get_IsHidden();
    void set_IsHidden(bool value);
}
