/*
 * Generates source text through two overrides of ProxyGeneratorBase that each return a
 * StringBuilder. BuildDeclarations writes the opening of a PrePopulateMembers method. When asked
 * for a class, it also lists the names gathered by CollectTypes. BuildFooter writes a block from
 * the configured base table name and optional view name. It then adds one text block per entry of
 * bindingTypes, built by ToString_Headers_and_Items.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ApiDocBuilder : ProxyGeneratorBase
{
    /// <summary>
    /// Only the method signature and its opening brace are written here, and no closing brace is
    /// appended. When forCsClass is false, nothing else follows the brace.
    /// </summary>
    protected override System.Text.StringBuilder BuildDeclarations(bool forCsClass)
    {
        var str = new System.Text.StringBuilder(StringResolver.Resolve(539502693));
        str.AppendLine();
        str.AppendLine("        public override void PrePopulateMembers()");
        str.AppendLine("        {");
        if (forCsClass)
        {
            var view = CollectTypes();
            str.AppendLine("            // Make sure all required views collections populated here");
            // When Names is empty, the output holds only the comment line and a blank line.
            // Otherwise each name is written verbatim on its own line under the commented-out
            // assignment.
            if (CollectionHelpers.HasItems(view.Names))
            {
                str.AppendLine("            // RequiredViewIDs = ");
                foreach (var id in view.Names)
                {
                    str.AppendLine(id);
                }
            }

            str.AppendLine();
        }

        return str;
    }

    protected override System.Text.StringBuilder BuildFooter()
    {
        var str = new System.Text.StringBuilder();
        str.AppendLine();
        str.AppendLine("        `E(");
        str.AppendLine(string.Format("            \"{0}\" + `BE{1}", GetConfig().GetBaseTableName(), '{'));

        // The view name segment appears only when ViewName is neither null nor empty.
        if (!string.IsNullOrEmpty(GetConfig().ViewName))
        {
            str.AppendLine();
            str.AppendLine("            + \",ViewName|" + GetConfig().ViewName + "`bd");
            str.AppendLine();
        }

        // Each block already ends with a newline, so AppendLine leaves a blank line after every
        // block.
        foreach (var hs in ToString_Headers_and_Items())
        {
            str.AppendLine(hs);
        }

        str.AppendLine(string.Format("        `bE{0}", '}'));
        str.AppendLine();
        return str;
    }

    /// <summary>
    /// Bindings with a non-empty Description are skipped. Every other binding yields one multi-line
    /// string, collected eagerly into a list.
    /// </summary>
    private IEnumerable<string> ToString_Headers_and_Items()
    {
        List<string> headers_and_items = new List<string>();
        foreach (ProjectSettings h in bindingTypes)
        {
            if (!string.IsNullOrEmpty(h.Description))
            {
                continue;
            }

            System.Text.StringBuilder headerItemBuilder = new System.Text.StringBuilder();

            headerItemBuilder.AppendLine(StringResolver.Resolve(539501202));
            headerItemBuilder.AppendLine(StringResolver.Resolve(539501191) + h.Name);

            // The read-only line appears only when at least one member is read-only, and it joins
            // just those members.
            if (h.Members.Any(x => x.IsReadOnly))
            {
                IEnumerable<string> declarations = h.Members
                    .Where(x => x.IsReadOnly)
                    .Select(x => NameSanitizer.Sanitize(x.Path, false) + StringResolver.Resolve(539500402) + NameFormatter.Format(x));
                headerItemBuilder.AppendLine(StringResolver.Resolve(539506987) + string.Join(StringResolver.Resolve(539609530), declarations));
            }

            if (NameSanitizer.IsNullable(h.Owner.GetDeclaredType()))
            {
                headerItemBuilder.AppendLine(StringResolver.Resolve(539501308));
            }

            if (h.Members.Any(x => NameSanitizer.IsNullable(x.Handler.GetDeclaredType())))
            {
                headerItemBuilder.AppendLine(StringResolver.Resolve(539501057));
            }

            headerItemBuilder.AppendLine(StringResolver.Resolve(539500934));

            string className = NameSanitizer.Sanitize(h.Name, false);
            // Unlike the read-only line, this list covers every member, not only the read-only
            // ones.
            string @as = string.Join(StringResolver.Resolve(539609530), h.Members.Select(x =>
                NameSanitizer.Sanitize(x.Path, false) + StringResolver.Resolve(539601613) + NameSanitizer.Describe(x.Handler, FormatKind.Parameter).Render()));

            // AllowComments picks the closing text. When it is false, the owner's declared type is
            // also rendered as a return type.
            if (h.AllowComments)
            {
                headerItemBuilder.AppendLine(StringResolver.Resolve(539506966) + className + StringResolver.Resolve(539618521) + @as + StringResolver.Resolve(539507070));
            }
            else
            {
                headerItemBuilder.AppendLine(StringResolver.Resolve(539506966) + className + StringResolver.Resolve(539618521) + @as + StringResolver.Resolve(539507055)
                    + NameSanitizer.Describe(h.Owner.GetDeclaredType(), FormatKind.ReturnType).Render() + StringResolver.Resolve(539507037));
            }

            headers_and_items.Add(headerItemBuilder.ToString());
        }

        return headers_and_items;
    }
}
