using System.Collections.Generic;

/// <summary>
/// Makes the document builder that writes a service's generated code: BatchFactory for command
/// groups, ModelFactory for client services (007's IPackageBuilder, over 007's names).
/// </summary>
internal interface Renderer
{
    DocumentBuilder CreateBuilder(TextReplacer replacer, List<ProjectDetails> projects, List<ItemInfo> items, int indentSize);
}
