/// <summary>
/// Base for descriptors that remember a source type and expose its full name, leaving the display
/// name and instance creation to subclasses.
/// </summary>
internal abstract class ComponentDescriptor {
    private readonly System.Type sourceType;
    public abstract TypeKind CreateInstance();
    public abstract string Name {
        get;
    }

    protected ComponentDescriptor(System.Type sourceType) {
        this.sourceType = sourceType;
    }
    public System.Type GetSourceType() {
        return sourceType;
    }
    public string GetSourceTypeName() {
        return GetSourceType().FullName;
    }
}
