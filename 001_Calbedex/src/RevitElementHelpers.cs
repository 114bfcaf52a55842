using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using System.Text;
using Autodesk.Revit.UI;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Globalization;

/// <summary>
/// General methods for working with Revit.
/// </summary>
public sealed partial class RevitElementHelpers
{
    private static List<ViewType> supportedViewTypes;
    private static char[] _numbers = "0123456789-+.".ToCharArray();
    static MD5 md5;

    public static bool AnyViewTypeMatches(Document doc, bool isV2Export, bool useSupportedViewTypesOnly)
    {
        var viewTypeList = new List<ViewType>();
        if (useSupportedViewTypesOnly)
        {
            viewTypeList.AddRange(supportedViewTypes);
        }
        if (isV2Export)
        {
            viewTypeList.Add(ViewType.DrawingSheet);
        }
        // Returns false when neither flag adds a view type, because the list is then empty.
        return viewTypeList.Any(viewType => { return IsQuantityTakeoffViewWithViewType(doc, viewType); });
    }

    public static List<T> CollectViews<T, V>(Document doc, V parameterName) where T : View
    {
        List<T> result = new List<T>();
        ActionRunner.Run(() =>
        {
            #region Retrieve params for generic View Type
            string pvpString = "schedule_field_parameter_name";
            #endregion

            var viewsOfType = new FilteredElementCollector(doc).OfClass(typeof(T));

            #region Filter for Generic View Type
            foreach (T viewOfType in viewsOfType)
            {
                if (!viewOfType.IsTemplate)
                {
                    var param = viewOfType.LookupParameter(pvpString);
                    // Views are kept only when the parameter's string value exactly equals
                    // parameterName.ToString(). Views without the parameter are skipped.
                    if (param != null && param.AsString() == parameterName.ToString())
                    {
                        result.Add(viewOfType);
                    }
                }
            }
            #endregion
        }, null);
        return result;
    }

    public static List<View3D> GetNonTemplate3DViews(Document doc)
    {
        var result = new List<View3D>();
        var col = new FilteredElementCollector(doc)
            .OfCategory(BuiltInCategory.OST_Views);
        foreach (var viewCandidate in col)
        {
            if (!(viewCandidate is View3D))
            {
                continue;
            }
            var currentView = viewCandidate as View3D;
            try
            {
                // Only 3D, walkthrough and rendering views are kept. Other View3D types are
                // skipped.
                switch (currentView.ViewType)
                {
                    case ViewType.ThreeD:
                    case ViewType.Walkthrough:
                    case ViewType.Rendering:
                        break;
                    default:
                        continue;
                }

                if (currentView.IsTemplate)
                {
                    continue;
                }

                result.Add(currentView);
            }
            catch (Exception e)
            {
                // The failing view's name is logged, then the exception is rethrown, so one bad
                // view aborts the whole collection.
                Logger.ReportErrorSilently("Get3DViews error for view " + currentView.Name + StringResolver.Resolve(539601849), e);
                throw;
            }
        }
        return result;
    }

    public static View GetActiveView(Document doc)
    {
        View currentView = doc.ActiveView;
        return currentView;
    }

    /// <summary>
    /// Return the project position at the internal origin.
    /// </summary>
    /// <param name="doc">Revit document</param>
    /// <returns>ProjectPosition</returns>
    public static ProjectPosition GetProjectPositionAtOrigin(Document doc)
    {
        XYZ point = XYZ.Zero;
        // Returns null when the document has no active project location.
        return doc.ActiveProjectLocation?.get_ProjectPosition(point);
    }

    public static List<string> GetViewDisciplines(List<View> views)
    {
        HashSet<string> listDisciplines = new HashSet<string>();
        foreach (var item in views)
        {
            try
            {
                // Sheets and elements whose runtime type is exactly View are skipped.
                if (!(item is ViewSheet || item.GetType() == typeof(View)))
                {
                    listDisciplines.Add(item.Discipline.ToString());
                }
            }
            catch (Exception e)
            {
                // The view name is logged, then the exception is rethrown to the caller.
                Logger.ReportErrorSilently("getDisciplines error for view " + item.Name + StringResolver.Resolve(539601849), e);
                throw;
            }
        }
        // The HashSet removes duplicates, and the list is sorted so the order of disciplines is
        // stable.
        List<string> result = listDisciplines.ToList();
        result.Sort();
        return result;
    }

    /// <summary>
    /// Get ViewSheetSets from Document
    /// </summary>
    public static List<ViewSheetSet> GetViewSheetSets(Document doc)
    {
        List<ViewSheetSet> list = new List<ViewSheetSet>();
        FilteredElementCollector col = new FilteredElementCollector(doc);
        foreach (ViewSheetSet item in
            col.WhereElementIsNotElementType().WherePasses(new ElementClassFilter(typeof(ViewSheetSet))).OfType<ViewSheetSet>())
        {
            list.Add(item);
        }
        return list;
    }

    public static List<Document> GetLinkedDocuments(Document doc)
    {
        List<Document> result = new List<Document>();
        FilteredElementCollector col = new FilteredElementCollector(doc);
        IList<Element> maybeRevitLink = col.OfCategory(BuiltInCategory.OST_RvtLinks).OfClass(typeof(RevitLinkType)).ToElements();

        foreach (var item in maybeRevitLink)
        {
            var type = item as RevitLinkType;

            // Links are matched to open documents by comparing the document title with the link
            // type name. Every open document with that title is added, so one link can contribute
            // more than one document.
            foreach (Document candidateDoc in doc.Application.Documents)
            {
                if (candidateDoc.Title.Equals(type.Name))
                {
                    result.Add(candidateDoc);
                }
            }
        }
        return result;
    }

    public static Element GetElementFamily(Element element, Document doc)
    {
        var fi = element as FamilyInstance;
        if (fi != null)
        {
            return fi.Symbol.Family;
        }
        else
        {
            return GetElementType(element, doc);
        }
    }
    public static ElementType GetElementType(Element element, Document doc)
    {
        if (element is ElementType)
        {
            return element as ElementType;
        }
        else
        {
            return doc.GetElement(element.GetTypeId()) as ElementType;
        }
    }

    /// <summary>
    /// Gets a project information parameter by name. Returns null if it does not exist.
    /// </summary>
    public static Parameter FindProjectParameter(Document revitDocument, string sharedParameterName)
    {
        if (revitDocument.ProjectInformation == null)
        {
            return null;
        }
        if (revitDocument.ProjectInformation.ParametersMap.Contains(sharedParameterName))
        {
            return revitDocument.ProjectInformation.ParametersMap[sharedParameterName];
        }
        return null;
    }

    /// <summary>
    /// Gets the project's format options for the unit type of a parameter.
    /// </summary>
    public static FormatOptions GetFormatOptions(Parameter param)
    {
        var units = CyneLinExport.ProjectUnits;
        // The returned options have digit grouping switched off before use.
        var result = units.GetFormatOptions(param.Definition.UnitType);
        //Turn of digit grouping to avoid dateline issues with decimal mark and comma delimiter combos.
        result.UseDigitGrouping = false;
        return result;
    }

    public static string SanitizeXmlString(string xml)
    {
        if (xml == null)
        {
            return null;
        }
        xml = TextSanitizer.Sanitize(xml, null);
        // XmlConvert.VerifyXmlChars throws if a character that is invalid in XML is still left
        // after sanitizing.
        return XmlConvert.VerifyXmlChars(xml);
    }

    /// <summary>
    /// Returns true if the type of the parameter carries a unit.
    /// </summary>
    public static bool IsUnitBearing(Parameter param)
    {
        var ptype = param.Definition.ParameterType;
        switch (ptype)
        {
            case ParameterType.Number:
            case ParameterType.Length:
            case ParameterType.Area:
            case ParameterType.Volume:
            case ParameterType.Angle:
            case ParameterType.Force:
            case ParameterType.LinearForce:
            case ParameterType.AreaForce:
            case ParameterType.Moment:
                return true;
            default:
                // Parameter types not listed above count as unit-bearing only when their numeric
                // value is above 100.
                return (100 < (int)ptype);
        }
    }

    /// <summary>
    /// Converts double value from internal units to intended output units.
    /// Turns of digit grouping to avoid issues with decimal marks and comma delimiters.
    /// </summary>
    public static string GetParameterDisplayValue(Parameter param, Document doc)
    {
        if (param == null)
        {
            return null;
        }
        switch (param.StorageType)
        {
            case StorageType.Double:
            {
                string strVal = string.Empty;
                if (!IsUnitBearing(param))
                {
                    // Values without units are written as raw doubles, using the invariant culture
                    // so the decimal mark is always ".".
                    return param.AsDouble().ToString(CultureInfo.InvariantCulture);
                }

                var displayUnitType = param.DisplayUnitType;
                // Metric length, area and volume display units are formatted to 0.001 with digit
                // grouping off. This keeps the decimal mark from being confused with a thousands
                // separator. Other units go through the project format options below.
                if (displayUnitType == DisplayUnitType.DUT_METERS || displayUnitType == DisplayUnitType.DUT_SQUARE_METERS || displayUnitType == DisplayUnitType.DUT_CUBIC_METERS)
                {
                    var format = new FormatOptions(param.DisplayUnitType, 0.001)
                    {
                        UseDefault = false,
                        UseDigitGrouping = false
                    };
                    var resultNew = param.AsValueString(format);

                    strVal = resultNew;
                }

                // An empty string here means the metric branch did not run or returned nothing, so
                // the value is formatted again.
                if (strVal == string.Empty)
                {
                    // Project format options can be rejected for some parameters. In that case
                    // Revit's default display string is used.
                    try
                    {
                        strVal = param.AsValueString(GetFormatOptions(param));
                    }
                    catch (Exception)
                    {
                        strVal = param.AsValueString();
                    }
                    if (!string.IsNullOrEmpty(strVal))
                    {
                        // Find where the numeric part starts and scan forward while characters can
                        // belong to a formatted value: digits, separators, feet and inch marks,
                        // fractions, signs and colons. The scan stops at the first other
                        // character, such as a unit symbol. If the first match is the "1" in
                        // "12.50 m²", the scan stops at "m" and the result is "12.50".
                        var i = strVal.IndexOfAny(_numbers);
                        var j = i;
                        for (; j >= 0 && j < strVal.Length; ++j)
                        {
                            var c = strVal[j];
                            if (((c < '0' || c > '9') && c != '.' && c != ',' && c != '"' && c != '/' && c != ' ' && c != '-' && c != '\'' && c != '+') && c != ':')
                            {
                                break;
                            }
                        }

                        // If no starting character is found, i is -1 and strVal keeps the full
                        // formatted text, unit included.
                        if (i >= 0 && i <= j)
                        {
                            strVal = strVal.Substring(i, j - i).Trim();
                        }
                    }
                }

                // If formatting produced nothing, fall back to the raw double in Revit internal
                // units, written with the invariant culture.
                return (string.IsNullOrEmpty(strVal)) ? param.AsDouble().ToString(CultureInfo.InvariantCulture) : strVal;
            }
            case StorageType.ElementId:
                // Element ids are shown by the referenced element's name. Null is returned when
                // the id does not resolve to an element.
                var element = doc.GetElement(param.AsElementId());
                if (element != null)
                {
                    return element.Name;
                }
                else
                {
                    return null;
                }
            case StorageType.Integer:
                // Built-in definitions use Revit's display string. Other integer parameters use
                // the raw integer.
                if (param.Definition is InternalDefinition)
                {
                    return param.AsValueString();
                }
                else
                {
                    return param.AsInteger().ToString();
                }
            case StorageType.None:
                return null;
            case StorageType.String:
                // Prefer Revit's formatted text, falling back to the stored string when it is
                // null.
                return param.AsValueString() ?? param.AsString();
        }
        return null;
    }

    /// <summary>
    /// Creates a new shared parameter definition in the given group and binds it to the categories.
    /// If the group does not exist, it is created. Unless the current shared parameter file is used,
    /// the definition is created in a temporary empty shared parameter file.
    /// </summary>
    static Definition CreateSharedParameter(
        Document doc,
        UIApplication uiapp,
        string name,
        ParameterType type,
        bool visible,
        CategorySet catSet,
        BuiltInParameterGroup paramGroup,
        string groupName,
        bool useSharedParameterFile,
        bool instanceBinding,
        Guid definitionGUID)
    {
        DefinitionGroup dg;
        string originalFileName = null;
        string tempFile = null;
        if (useSharedParameterFile)
        {
            dg = uiapp.Application.OpenSharedParameterFile().Groups.get_Item(groupName);
            if (dg == null)
            {
                dg = uiapp.Application.OpenSharedParameterFile().Groups.Create(groupName);
            }
        }
        else
        {
            // The application's shared parameter file is switched to a new empty temporary file
            // just long enough to create the definition. The original path is restored and the
            // temporary file deleted after the definition is created in dg.
            originalFileName = uiapp.Application.SharedParametersFilename;
            tempFile = TempFiles.CreateTempFile() + ".txt";
            // File.Create leaves the file open, so the handle is disposed straight away, before
            // Revit opens the file.
            using (File.Create(tempFile))
            {
            }
            uiapp.Application.SharedParametersFilename = tempFile;
            dg = uiapp.Application.OpenSharedParameterFile().Groups.get_Item(groupName);
            if (dg == null)
            {
                dg = uiapp.Application.OpenSharedParameterFile().Groups.Create(groupName);
            }
        }
        var opt1 = new ExternalDefinitionCreationOptions(name, type)
        {
            Visible = visible
        };
        // Guid.Empty means no GUID is set, so the creation options keep their own GUID.
        if (definitionGUID != Guid.Empty)
        {
            opt1.GUID = definitionGUID;
        }
    
        var def = dg.Definitions.Create(opt1) as ExternalDefinition;
        if (!useSharedParameterFile)
        {
            uiapp.Application.SharedParametersFilename = originalFileName;
            File.Delete(tempFile);
        }

        // Use the application to create a new binding (used for linking the definition to a category)
        Binding binding;
        if (instanceBinding)
        {
            binding = uiapp.Application.Create.NewInstanceBinding(catSet);
        }
        else
        {
            binding = uiapp.Application.Create.NewTypeBinding(catSet);
        }

        // Bind the definition to the document.
        doc.ParameterBindings.Insert(def, binding, paramGroup);

        return def;
    }

    /// <summary>
    /// Finds a bound parameter definition with the given name and type. Returns null if there is none.
    /// </summary>
    public static Definition FindDefinition(Document doc, string parameterName, ParameterType parameterType)
    {
        Definition result = null;
        var bindingMapIterator = doc.ParameterBindings.ForwardIterator();
        while (bindingMapIterator.MoveNext())
        {
            Definition currentDefinition = bindingMapIterator.Key;
            var value = bindingMapIterator.Current as ElementBinding;
            if (currentDefinition is InternalDefinition && !((currentDefinition as InternalDefinition).IsValidObject))
            {
                // Internal definitions that are no longer valid are skipped before their name is
                // read.
                continue;
            }
            // Keeps scanning after a match, so the last matching binding is returned.
            if (parameterName == currentDefinition.Name && parameterType == currentDefinition.ParameterType)
            {
                result = currentDefinition;
            }
        }
        return result;
    }

    /// <summary>
    /// Creates a new parameter definition of specified type and binds it to provided category.
    /// Iterates over existing bindings to find out if a definition with given name and type exists.
    /// If it exists.
    /// * and the function category list of the definition is contained in bound categories the corresponding definition is returned.
    /// * function categories are added to existing categories.
    /// If definition does not exist
    /// * new parameter definition is created using the existing defintion if it was found in catgory loop
    /// </summary>
    public static Definition GetOrCreateParameterDefinition(Document doc,
        string parameterName,
        ParameterType definitionParameterType,
        bool visible,
        bool instanceBinding,
        bool useSharedParameterFile,
        BuiltInCategory builtInCategory,
        Guid definitionGUID)
    {
        return GetOrCreateParameterDefinition(
            doc,
            parameterName,
            definitionParameterType,
            visible,
            instanceBinding,
            useSharedParameterFile,
            doc.Settings.Categories.get_Item(builtInCategory),
            definitionGUID);
    }

    /// <summary>
    /// Creates a new parameter definition of specified type and binds it to provided category.
    /// Iterates over existing bindings to find out if a definition with given name and type exists.
    /// If it exists.
    /// * and the function category list of the definition is contained in bound categories the corresponding definition is returned.
    /// * function categories are added to existing categories.
    /// If definition does not exist
    /// * new parameter definition is created using the existing defintion if it was found in catgory loop
    /// </summary>
    /// <param name="doc">Document where the creation of the definition is done.</param>
    /// <param name="parameterName">Name of the new parameter.</param>
    /// <param name="definitionParameterType">Type of the new parameter.</param>
    /// <param name="visible">True means that a newly created parameter is visible.</param>
    /// <param name="instanceBinding">True means that the parameter is bound to instances and its value may vary between groups.</param>
    /// <param name="useSharedParameterFile">True means that the current shared parameter file holds a newly created definition; otherwise a temporary file is used.</param>
    /// <param name="category">Category of the family elements the parameter will ne bound to.</param>
    /// <param name="definitionGUID">Guid of a newly created definition.</param>
    public static Definition GetOrCreateParameterDefinition(Document doc,
        string parameterName,
        ParameterType definitionParameterType,
        bool visible,
        bool instanceBinding,
        bool useSharedParameterFile, 
        Category category,
        Guid definitionGUID)
    {
        // The requested category always goes into the set. Matching bindings may add more
        // categories below.
        CategorySet catSetnew = doc.Application.Create.NewCategorySet();
        catSetnew.Insert(category);
        Definition result = null;
        var bindingMapIterator = doc.ParameterBindings.ForwardIterator();
        while (bindingMapIterator.MoveNext())
        {
            Definition currentDefinition = bindingMapIterator.Key;
            var value = bindingMapIterator.Current as ElementBinding;
            if (currentDefinition is InternalDefinition && !((currentDefinition as InternalDefinition).IsValidObject))
            {
                continue;
            }
            if (parameterName == currentDefinition.Name && definitionParameterType == currentDefinition.ParameterType)
            {
                // The definition is already bound to the requested category. It is returned as it
                // is, after making sure an instance binding may vary across groups.
                if (value.Categories.Contains(category))
                {
                    if (instanceBinding)
                    {
                        SetVaryBetweenGroups(doc, currentDefinition, true);
                    }
                    return currentDefinition;
                }
                else
                {
                    // The definition is bound, but not to this category. Its current categories
                    // are merged into the new set so rebinding does not drop them.
                    foreach (Category cat in value.Categories)
                    {
                        catSetnew.Insert(cat);
                    }
                    result = currentDefinition;
                }
            }
        }
        // No definition with this name and type is bound yet. A new shared parameter is created in
        // PG_DATA under the group name given by StringResolver.
        if (result == null)
        {
            result = CreateSharedParameter(
                doc,
                new UIApplication(doc.Application),
                parameterName,
                definitionParameterType,
                visible,
                catSetnew,
                BuiltInParameterGroup.PG_DATA,
                StringResolver.Resolve(539543790), 
                useSharedParameterFile,
                instanceBinding,
                definitionGUID
                );
        }
        else
        {
            ElementBinding eb;
            if (!instanceBinding)
            {
                eb = doc.Application.Create.NewTypeBinding(catSetnew);
            }
            else
            {
                eb = doc.Application.Create.NewInstanceBinding(catSetnew);
            }
            // Insert returns false when the definition already has a binding. ReInsert replaces
            // that binding with the merged category set.
            if (!doc.ParameterBindings.Insert(result, eb))
            {
                if (!doc.ParameterBindings.ReInsert(result, eb))
                {
                    throw new Exception("Binding doesnt work");
                }
            }
        }
        // Runs on both paths, so a newly created instance parameter is also allowed to vary
        // between groups.
        if (instanceBinding)
        {
            SetVaryBetweenGroups(doc, result, true);
        }
        return result;
    }

    public static void SetVaryBetweenGroups(Document doc, Definition definition, bool setVaryBetweenGroup)
    {
        InternalDefinition internalDefinition = null;
        if (definition is InternalDefinition)
        {
            internalDefinition = definition as InternalDefinition;
        }
        else
        {
            var bindingMapIterator = doc.ParameterBindings.ForwardIterator();
            while (bindingMapIterator.MoveNext())
            {
                Definition currentDefinition = bindingMapIterator.Key;
                var value = bindingMapIterator.Current as ElementBinding;
                // When several bound definitions match the name and type, the last one found wins.
                if (definition.Name == currentDefinition.Name && definition.ParameterType == currentDefinition.ParameterType)
                {
                    internalDefinition = currentDefinition as InternalDefinition;
                }
            }
        }
        if (internalDefinition.VariesAcrossGroups != setVaryBetweenGroup)
        {
            internalDefinition.SetAllowVaryBetweenGroups(doc, setVaryBetweenGroup);
        }
    }

    /// <summary>
    /// Creates an instance parameter on the project information element, if there was not already a parameter with
    /// the specified name.
    /// </summary>
    /// <param name="doc">Ambient document.</param>
    /// <param name="parameterName">Parameter name.</param>
    /// <param name="parameterType">Parameter type.</param>
    /// <param name="visible">True to make a newly created parameter visible.</param>
    /// <param name="definitionGuid">Guid of the parameter.</param>
    /// <returns>A parameter.</returns>
    public static Parameter GetOrCreateProjectParameter(
        Document doc,
        string parameterName,
        ParameterType parameterType,
        bool visible,
        Guid definitionGuid)
    {
        Parameter param = RevitElementHelpers.FindProjectParameter(doc, parameterName);
        if (param == null)
        {
            var cat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation);
            CategorySet catSet = doc.Application.Create.NewCategorySet();
            catSet.Insert(cat);
            // Always uses a temporary shared parameter file and an instance binding on the project
            // information category.
            RevitElementHelpers.CreateSharedParameter(
                doc,
                new UIApplication(doc.Application),
                parameterName,
                parameterType,
                visible,
                catSet,
                BuiltInParameterGroup.PG_DATA,
                StringResolver.Resolve(539543790),
                false,
                true,
                definitionGuid);
            // The lookup is repeated because the parameter is only present on project information
            // once it has been bound.
            param = RevitElementHelpers.FindProjectParameter(doc, parameterName);
        }

        return param;
    }

    /// <summary>
    /// Gets the family parameter with the given name, adding it to the family if it does not exist.
    /// </summary>
    public static FamilyParameter GetOrAddFamilyParameter(
        Document doc,
        Family family,
        string parameterName,
        ParameterType parameterType,
        BuiltInParameterGroup propertiesGroup,
        bool isInstanceParameter)
    {
        // EditFamily opens the family as a separate family document. The parameter returned
        // belongs to that document, not to doc.
        Document familyDoc = doc.EditFamily(family);
        FamilyManager familyManager = familyDoc.FamilyManager;
        FamilyParameter parameter = familyManager.get_Parameter(parameterName);
        if (parameter == null)
        {
            // Added only when no family parameter with this name exists. An existing one is
            // returned whatever its type or group.
            using (Transaction transaction = new Transaction(familyDoc, "Add family parameter"))
            {
                transaction.Start();
                parameter = familyManager.AddParameter(parameterName, propertiesGroup, parameterType, isInstanceParameter);
                transaction.Commit();
            }
        }
        return parameter;
    }

    /// <summary>
    /// Removes all bindings with the given name. If the parameter type is given, only the matching bindings will be deleted.
    /// </summary>
    public static void RemoveParameterBindings(Document doc, string bindingName, ParameterType? parameterType)
    {
        RemoveBindings(doc, bindingName, parameterType);
    }

    /// <summary>
    /// Removes all bindings with the given name. If the parameter type is given, only the matching bindings will be deleted.
    /// Returns true if at least one binding was removed.
    /// </summary>
    private static bool RemoveBindings(Document doc, string bindingName, ParameterType? parameterType)
    {
        BindingMap bindingMap = doc.ParameterBindings;
        DefinitionBindingMapIterator it = bindingMap.ForwardIterator();
        // Deletions are collected first and removed after the walk, so the binding map is not
        // changed while the iterator is reading it.
        it.Reset();
        bool ret = false;
        // collect all definitions for deletion
        List<Definition> deleteDefinitions = new List<Definition>();
        while (it.MoveNext())
        {
            if (it.Key != null && it.Key.Name.Equals(bindingName))
            {
                // A null parameterType matches every type, so every binding with the name is
                // removed.
                if (parameterType.HasValue && !parameterType.Value.Equals(it.Key.ParameterType))
                {
                    continue;
                }
                Definition def = it.Key;
                if (def != null)
                {
                    deleteDefinitions.Add(def);
                    ret = true;
                }
            }
        }

        // remove all definitions that should be deleted
        foreach (Definition def in deleteDefinitions)
        {
            bindingMap.Remove(def);
        }

        return ret;
    }

    public static string ComputeSaltedHash(string tag, byte[] salt)
    {
        // Without a salt the tag is returned unhashed.
        if (salt == null)
        {
            return tag;
        }
        byte[] tagBytes = Encoding.UTF8.GetBytes(tag);
        byte[] combinedBytes = new byte[salt.Length + tagBytes.Length];
        salt.CopyTo(combinedBytes, 0);
        tagBytes.CopyTo(combinedBytes, salt.Length);
        // MD5 gives 16 bytes, which Base64 turns into 24 characters ending in "==". Trimming the
        // padding leaves 22 characters.
        return Convert.ToBase64String(md5.ComputeHash(combinedBytes)).TrimEnd(new char[] { '=' }); ;
    }

    public static string GetElementUniqueHash(Document doc, long elementID, byte[] salt)
    {
        // An element id of 0 gives null instead of a hash.
        if (elementID == 0)
        {
            return null;
        }
        Element element = doc.GetElement(elementID.ToElementId());
        return element == null ? null : ComputeSaltedHash(element.UniqueId, salt);
    }

    public static string HashWhenContainsMarker(string uniqueId, byte[] salt)
    {
        // Only ids containing "-" are salted and hashed. Any other string is returned unchanged.
        if (uniqueId.Contains("-"))
        {
            return ComputeSaltedHash(uniqueId, salt);
        }
        return uniqueId;
    }

    public static double? GetPlanViewOffset(View currentView, PlanViewPlane planViewRangePlane)
    {
        // Only plan views have a view range. Every other view gives null.
        if (currentView is ViewPlan)
        {
            var range = (currentView as ViewPlan).GetViewRange();
            if (range != null)
            {
                return range.GetOffset(planViewRangePlane);
            }
        }
        return null;
    }
}
