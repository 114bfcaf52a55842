using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Creates a client code generator configured with project and item data
/// </summary>
internal sealed class BatchFactory : Renderer
{
    public DocumentBuilder CreateBuilder(TextReplacer replacer, List<ProjectDetails> projects, List<ItemInfo> items, int indentSize)
    {
        // Copies the list, so later changes to the caller's list do not reach the generator. The
        // items list is passed as is.
        List<ProjectDetails> projectList = projects.ToList();
        ClientCodeGenerator generator = new ClientCodeGenerator(replacer, projectList, items);
        // Docs are always included; only the indent size comes from the caller.
        generator.SetIncludeDocs(true);
        generator.SetIndentSize(indentSize);
        return generator;
    }
}
