using System;
using System.IO;

/// <summary>
/// Decorates an <see cref="IHierarchyNode"/> by loading and saving its state from a file in the data folder.
/// </summary>
internal sealed class FileBackedStore : IHierarchyNode
{
    private readonly string _stateFilePath;

    private IHierarchyNode? _internalController;

    public FileBackedStore(DeploymentEnvironment layoutType)
    {
        // One file per environment: the enum name in lower case with the ".layout" extension.
        string fileName = layoutType.ToString().ToLowerInvariant() + ".layout";
        _stateFilePath = Path.Combine(AppUtilities.GetDataSubFolder(), fileName);
    }

    public string? GetNodeName()
    {
        // A missing or blank file is first written from the attached child's state when there is
        // one; otherwise the method returns null.
        if (!File.Exists(_stateFilePath) || string.IsNullOrWhiteSpace(File.ReadAllText(_stateFilePath)))
        {
            if (_internalController != null)
            {
                FileLogger.Warn("No layout state found at " + _stateFilePath + ". Initializing.", null);
                InternalSave(_internalController);
            }
            else
            {
                FileLogger.Warn("No layout state found at " + _stateFilePath + ". Ignoring.", null);
                return null;
            }
        }

        // The file is read again so that freshly saved state is returned; if the child also
        // produced blank text or the save failed, the method still returns null.
        if (!File.Exists(_stateFilePath))
        {
            return null;
        }

        string json = File.ReadAllText(_stateFilePath);

        if (string.IsNullOrWhiteSpace(json))
        {
            FileLogger.Warn("Layout state empty.", null);
            return null;
        }

        return json;
    }

    public IHierarchyNode AddChild(IHierarchyNode controller)
    {
        // A child that has children of its own is rejected with null and is not attached.
        if (controller.HasChildren())
        {
            FileLogger.Warn("Controllers should note return 'this' when saving their state.", null);
            return null;
        }

        _internalController = controller;
        return this;
    }

    public bool HasChildren() => _internalController != null;

    private void InternalSave(IHierarchyNode controller)
    {
        try
        {
            // Save failures are only logged, so later reads may find no state.
            File.WriteAllText(_stateFilePath, controller.GetNodeName());
        }
        catch (Exception ex)
        {
            FileLogger.Warn("Failed to save layout state", ex);
        }
    }
}
