/*
 * Builds an XML description of the elements that show visible, non-curve geometry in one view,
 * together with their type elements and the lookup tables that their records refer to. Export runs
 * a fixed order: collect the visible instances, append their distinct types, write one node per
 * element with its parameters, then write the definitions tables. The category, storage-type, unit
 * and parameter-group tables fill lazily while element nodes are written, so the definitions can
 * only be built after the elements. Each context exports once. DelegateCache holds shared static
 * delegate slots and one instance whose methods fit several of those delegate signatures.
 */
using App.Cad.Api;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

public sealed partial class SheetExporter
{
    private sealed partial class ExportContext3
    {
        /// <summary>
        /// Elements to export. CollectVisibleElements adds the visible instances first, then
        /// AddElementTypes appends their distinct types, and CreateElementsElement writes them in
        /// that order.
        /// </summary>
        private List<Element> _elements = new List<Element>();

        /// <summary>
        /// Maps each storage type to its written id. GetEnumId fills it while parameters are
        /// written, and the definitions table emits it afterwards. The unit and parameter-group
        /// dictionaries below work the same way.
        /// </summary>
        private Dictionary<StorageType, int> _storageTypes = new Dictionary<StorageType, int>();

        /// <summary>
        /// Maps a category id to its category. GetCategoryId registers an entry the first time an
        /// element of that category is written. The entry stays even if the rest of that element's
        /// node later fails.
        /// </summary>
        private Dictionary<long, Category> _categories = new Dictionary<long, Category>();

        private Dictionary<DisplayUnitType, int> _displayUnitTypes = new Dictionary<DisplayUnitType, int>();

        private Dictionary<BuiltInParameterGroup, int> _parameterGroups = new Dictionary<BuiltInParameterGroup, int>();

        /// <summary>
        /// Keeps the document used to collect and resolve elements in fwv and the context in fwx.
        /// The context may be null, and then no external id attributes are written.
        /// </summary>
        public ExportContext3(Document document, DocumentContext context)
        {
            fwv = document;
            fwx = context;
        }

        /// <summary>
        /// Runs once per instance: fww is set after a successful export, and a second call throws.
        /// The elements node is built before the definitions node, even though definitions comes
        /// first under the root, because building the element nodes is what fills the four tables.
        /// Elements are collected from fwv, while the document argument is used only for export
        /// ids.
        /// </summary>
        public XDocument Export(ElementIndexTable indexTable, View view, byte[] data, Document document)
        {
            if (fww)
            {
                throw new Exception(StringResolver.ResolveString(-1736919513));
            }
            CollectVisibleElements(view);
            AddElementTypes();
            XElement elements = CreateElementsElement(indexTable, view, document);
            XElement definitions = CreateDefinitionsElement();
            XDocument result = new XDocument();
            XElement root = new XElement(StringResolver.ResolveString(-1736847539));
            result.Add(root);
            root.Add(definitions);
            root.Add(elements);
            // Set only after the document is complete, so an exception above leaves fww unset.
            fww = true;
            return result;
        }

        /// <summary>
        /// Emits the category, storage-type, unit-type and parameter-group tables, each holding
        /// only the entries registered while element nodes were written. Parameter groups get an
        /// explicit table name instead of the lowercased type name.
        /// </summary>
        private XElement CreateDefinitionsElement()
        {
            XElement definitions = new XElement(StringResolver.ResolveString(-1736919547));
            definitions.Add(CreateCategoryElement(_categories));
            definitions.Add(CreateEnum(_storageTypes, null));
            definitions.Add(CreateEnum(_displayUnitTypes, null));
            definitions.Add(CreateEnum(_parameterGroups, StringResolver.ResolveString(-1736919527)));
            return definitions;
        }

        /// <summary>
        /// Uses the same container and item shape as CreateEnum, with the lowercased Category type
        /// name as the table name. Each item carries the category's name and its long id, which
        /// matches the category attribute on element nodes.
        /// </summary>
        private XElement CreateCategoryElement(Dictionary<long, Category> categories)
        {
            XElement result = new XElement(StringResolver.ResolveString(-1736919443));
            result.Add(new XAttribute(StringResolver.ResolveString(-1736851858), typeof(Category).Name.ToLower()));
            foreach (KeyValuePair<long, Category> pair in categories)
            {
                XElement item = new XElement(StringResolver.ResolveString(-1736893997));
                item.Add(new XAttribute(StringResolver.ResolveString(-1736894147), pair.Value.Name.ToString()));
                item.Add(new XAttribute(StringResolver.ResolveString(-1736847664), pair.Key));
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Writes one table per enum dictionary. The table name is the given name or the lowercased
        /// type name, and each item carries the key's text and its id from the dictionary. For
        /// parameter groups, the name is the localized label from LabelUtils and the enum's name
        /// goes to a separate attribute.
        /// </summary>
        private XElement CreateEnum<T>(Dictionary<T, int> values, string name = null)
        {
            XElement result = new XElement(StringResolver.ResolveString(-1736919443));
            string typeName = name ?? typeof(T).Name.ToLower();
            result.Add(new XAttribute(StringResolver.ResolveString(-1736851858), typeName));
            foreach (KeyValuePair<T, int> pair in values)
            {
                XElement item = new XElement(StringResolver.ResolveString(-1736893997));
                // Boxing to object lets the generic method test and unbox the key as
                // BuiltInParameterGroup; for any other T the test fails and the plain ToString
                // name is used.
                if ((object)pair.Key is BuiltInParameterGroup)
                {
                    BuiltInParameterGroup group = (BuiltInParameterGroup)(object)pair.Key;
                    item.Add(new XAttribute(StringResolver.ResolveString(-1736894147), LabelUtils.GetLabelFor(group)));
                    item.Add(new XAttribute(StringResolver.ResolveString(-1736919456), pair.Key.ToString()));
                }
                else
                {
                    item.Add(new XAttribute(StringResolver.ResolveString(-1736894147), pair.Key.ToString()));
                }
                item.Add(new XAttribute(StringResolver.ResolveString(-1736847664), pair.Value));
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Writes one node per collected element, with identity attributes, an export-id child and
        /// one child per kept parameter. A failing parameter is logged and skipped, while a failure
        /// elsewhere in an element drops that element's whole node, because the node is added only
        /// at the end of the try.
        /// </summary>
        private XElement CreateElementsElement(ElementIndexTable indexTable, View view, Document document)
        {
            XElement elements = new XElement(StringResolver.ResolveString(-1736919432));
            foreach (Element element in _elements)
            {
                try
                {
                    // Two control characters become spaces before the XML sanitizing step.
                    string name = IdMapper.SanitizeXmlString(SheetExporter.GetElementName(element).Replace('\u001F', ' ').Replace('\u001D', ' '));
                    XElement elementNode = new XElement(StringResolver.ResolveString(-1736893997));
                    // A null category yields 0 and adds nothing to the category table.
                    elementNode.Add(new XAttribute(StringResolver.ResolveString(-1736894165), GetCategoryId(element.Category)));
                    elementNode.Add(new XAttribute(StringResolver.ResolveString(-1736894147), name));
                    elementNode.Add(new XAttribute(StringResolver.ResolveString(-1736894155), indexTable.GetCategoryCode(element, false)));
                    elementNode.Add(new XAttribute(StringResolver.ResolveString(-1736919473), ElementIdConverter.ToLong(element.Id)));
                    elementNode.Add(new XAttribute(StringResolver.ResolveString(-1736919487), ElementIdConverter.ToLong(element.GetTypeId())));
                    elementNode.Add(new XAttribute(StringResolver.ResolveString(-1736847900), element.UniqueId));

                    // The export-id child uses the same node name as parameter nodes. Its
                    // storage-type and group values are fixed numbers written directly, not
                    // obtained through GetEnumId.
                    XElement exportIdNode = new XElement(StringResolver.ResolveString(-1736872664));
                    exportIdNode.Add(new XAttribute(StringResolver.ResolveString(-1736894147), StringResolver.ResolveString(-1736919461)));
                    exportIdNode.Add(new XAttribute(StringResolver.ResolveString(-1736919639), 3));
                    // ExportUtils.GetExportId gives the element's export GUID for this document,
                    // which ExportIdHelper.ToShortGuid then shortens.
                    exportIdNode.Add(new XAttribute(StringResolver.ResolveString(-1736847378), ExportIdHelper.ToShortGuid(ExportUtils.GetExportId(document, element.Id))));
                    exportIdNode.Add(new XAttribute(StringResolver.ResolveString(-1736919619), -5000100));
                    elementNode.Add(exportIdNode);

                    DocumentContext context = fwx;
                    // Looks up the element's long id. The attribute is added only when a context
                    // exists and the lookup returns a non-null value.
                    string externalId = context != null ? context.Lookup(ElementIdConverter.ToLong(element.Id)) : null;
                    if (externalId != null)
                    {
                        elementNode.Add(new XAttribute(StringResolver.ResolveString(-1736919625), externalId));
                    }

                    foreach (Parameter parameter in element.Parameters)
                    {
                        // The name is read and sanitized outside the inner try, so an exception
                        // here reaches the element-level catch and drops the whole element.
                        string parameterName = IdMapper.SanitizeXmlString(parameter.Definition.Name);
                        try
                        {
                            // Parameters are filtered in this order: no name or no value, an
                            // oversized value, a hidden internal definition (one named parameter
                            // is exempt), then four excluded names.
                            if (string.IsNullOrEmpty(parameterName) || !parameter.HasValue)
                            {
                                continue;
                            }
                            // For example, a 2000-character string measures 2000 and is skipped. A
                            // Double measures 8, an Integer 4 and an ElementId 8, so these always
                            // pass. None storage measures 1200, so it is always skipped.
                            if (GetParameterSize(parameter) > 1024)
                            {
                                continue;
                            }
                            InternalDefinition internalDefinition = parameter.Definition as InternalDefinition;
                            if (internalDefinition != null && !internalDefinition.Visible && parameterName != StringResolver.ResolveString(-1736919671))
                            {
                                continue;
                            }
                            if (parameterName == StringResolver.ResolveString(-1736919575)
                                || parameterName == StringResolver.ResolveString(-1736919561)
                                || parameterName == StringResolver.ResolveString(-1736919611)
                                || parameterName == StringResolver.ResolveString(-1736919595))
                            {
                                continue;
                            }

                            XElement parameterNode = new XElement(StringResolver.ResolveString(-1736872664));
                            parameterNode.Add(new XAttribute(StringResolver.ResolveString(-1736894147), parameterName));
                            // Registers the storage type on first use. The attribute may be
                            // overwritten below when the displayed value does not parse.
                            parameterNode.Add(new XAttribute(StringResolver.ResolveString(-1736919639), GetEnumId(parameter.StorageType)));
                            // The unit id is written only for Double parameters accepted by
                            // IdMapper.IsUnitBearing, so the unit table holds only units that were actually
                            // written.
                            if (parameter.StorageType == StorageType.Double && IdMapper.IsUnitBearing(parameter))
                            {
                                parameterNode.Add(new XAttribute(StringResolver.ResolveString(-1736919772), GetEnumId(parameter.DisplayUnitType)));
                            }
                            // The value is the display text, not the raw stored value, and null
                            // becomes an empty attribute.
                            string value = IdMapper.SanitizeXmlString(IdMapper.GetParameterDisplayValue(parameter, element.Document));
                            if (value == null)
                            {
                                value = string.Empty;
                            }
                            parameterNode.Add(new XAttribute(StringResolver.ResolveString(-1736847378), value));
                            // Integer and Double parameters whose display text does not parse as a
                            // number are re-tagged with String's id, which also registers String
                            // in the table. For example, a Double shown with a unit suffix such as
                            // "2500 mm" fails double.TryParse, which reads the current culture's
                            // number format. Any unit attribute already written stays.
                            if (parameter.StorageType == StorageType.Integer)
                            {
                                int intValue;
                                if (!int.TryParse(value, out intValue))
                                {
                                    parameterNode.Attribute(StringResolver.ResolveString(-1736919639)).Value = GetEnumId(StorageType.String).ToString();
                                }
                            }
                            else
                            {
                                double doubleValue;
                                if (parameter.StorageType == StorageType.Double && !double.TryParse(value, out doubleValue))
                                {
                                    parameterNode.Attribute(StringResolver.ResolveString(-1736919639)).Value = GetEnumId(StorageType.String).ToString();
                                }
                            }
                            // The group id comes from the parameter's definition, so parameters in
                            // the same group share one table entry.
                            parameterNode.Add(new XAttribute(StringResolver.ResolveString(-1736919619), GetEnumId(parameter.Definition.ParameterGroup)));
                            elementNode.Add(parameterNode);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(StringResolver.ResolveString(-1736919746) + parameterName + StringResolver.ResolveString(-1736919704), ex);
                        }
                    }
                    elements.Add(elementNode);
                }
                catch (Exception ex)
                {
                    Logger.Error(StringResolver.ResolveString(-1736919711) + element.Name + StringResolver.ResolveString(-1736919704), ex);
                }
            }
            return elements;
        }

        /// <summary>
        /// Returns the category's long id and registers the category on first sight, so only
        /// categories of written elements reach the definitions table.
        /// </summary>
        private long GetCategoryId(Category category)
        {
            if (category == null)
            {
                return 0L;
            }
            long id = ElementIdConverter.ToLong(category.Id);
            if (!_categories.ContainsKey(id))
            {
                _categories[id] = category;
            }
            return id;
        }

        private int GetEnumId(DisplayUnitType unitType)
        {
            return GetOrAddId(_displayUnitTypes, unitType);
        }

        /// <summary>
        /// Gives a rough size used only for the 1024 cutoff. It returns the byte length for numeric
        /// and ElementId values and the character count for strings. It returns 1200, which exceeds
        /// the cutoff, for None and for strings whose text cannot be read.
        /// </summary>
        private int GetParameterSize(Parameter parameter)
        {
            switch (parameter.StorageType)
            {
                case StorageType.None:
                    return 1200;
                case StorageType.Integer:
                    return BitConverter.GetBytes(parameter.AsInteger()).Length;
                case StorageType.Double:
                    return BitConverter.GetBytes(parameter.AsDouble()).Length;
                case StorageType.String:
                    try
                    {
                        // Prefers the stored string and falls back to the display string. If both
                        // are null, 1200 marks the value as too large.
                        if (parameter.AsString() != null)
                        {
                            return parameter.AsString().ToCharArray().Length;
                        }
                        if (parameter.AsValueString() != null)
                        {
                            return parameter.AsValueString().ToCharArray().Length;
                        }
                    }
                    catch (Exception)
                    {
                        return 1200;
                    }
                    return 1200;
                case StorageType.ElementId:
                    return BitConverter.GetBytes(ElementIdConverter.ToLong(parameter.AsElementId())).Length;
                default:
                    return 0;
            }
        }

        private int GetEnumId(StorageType storageType)
        {
            return GetOrAddId(_storageTypes, storageType);
        }

        private int GetEnumId(BuiltInParameterGroup parameterGroup)
        {
            return GetOrAddId(_parameterGroups, parameterGroup);
        }

        /// <summary>
        /// Ids are the key's hash code, not a running counter. For an int-backed enum this is its
        /// numeric value, so the same enum value gets the same id in every export.
        /// </summary>
        private int GetOrAddId<T>(Dictionary<T, int> ids, T key)
        {
            if (!ids.ContainsKey(key))
            {
                ids[key] = key.GetHashCode();
            }
            return ids[key];
        }

        /// <summary>
        /// Collects non-type elements visible in the view. An element is kept only if its
        /// view-specific geometry is visible and contains at least one visible object that is not a
        /// Curve, so elements drawn only with curves are left out.
        /// </summary>
        private void CollectVisibleElements(View view)
        {
            FilteredElementCollector collector = new FilteredElementCollector(fwv, view.Id);
            // Geometry is computed for this view without references or non-visible objects, so the
            // visibility checks below follow what the view shows.
            Options options = fwv.Application.Create.NewGeometryOptions();
            if (options != null)
            {
                options.ComputeReferences = false;
                options.IncludeNonVisibleObjects = false;
                if (view != null)
                {
                    options.View = view;
                }
            }
            foreach (Element element in collector.WhereElementIsNotElementType())
            {
                if (element == null)
                {
                    continue;
                }
                GeometryElement geometry = element.get_Geometry(options);
                if (geometry == null || geometry.Visibility != Visibility.Visible)
                {
                    continue;
                }
                bool hasVisibleGeometry = false;
                foreach (GeometryObject geometryObject in geometry)
                {
                    if (geometryObject.Visibility == Visibility.Visible && !(geometryObject is Curve))
                    {
                        hasVisibleGeometry = true;
                        break;
                    }
                }
                if (hasVisibleGeometry)
                {
                    _elements.Add(element);
                }
            }
        }

        /// <summary>
        /// Appends each collected instance's type element once, keyed by type id, after all
        /// instances. Instances whose type id resolves to no element add nothing, and the types'
        /// own geometry is not checked.
        /// </summary>
        private void AddElementTypes()
        {
            Dictionary<long, Element> types = new Dictionary<long, Element>();
            foreach (Element element in _elements)
            {
                Element type = fwv.GetElement(element.GetTypeId());
                if (type == null)
                {
                    continue;
                }
                if (!types.ContainsKey(ElementIdConverter.ToLong(type.Id)))
                {
                    types[ElementIdConverter.ToLong(type.Id)] = type;
                }
            }
            foreach (KeyValuePair<long, Element> pair in types)
            {
                _elements.Add(pair.Value);
            }
        }
    }

    [Serializable]
    private sealed partial class DelegateCache
    {
        /// <summary>
        /// Static delegate slots shared by every user of the class. None of them is assigned inside
        /// this class.
        /// </summary>
        public static Func<Autodesk.Revit.DB.Element, bool> ElementFilterA;

        public static Func<Autodesk.Revit.DB.Element, bool> ElementFilterB;

        public static Func<ModelUploadJob.ChangeRecord, string> ItemNameSelector;

        public static Func<ModelUploadJob.ChangeRecord, string> ItemCodeSelector;

        public static Func<ModelUploadJob.ChangeRecord, bool> ItemFilterA;

        public static Func<ModelUploadJob.ChangeRecord, bool> ItemFilterB;
            
        public static Func<Calbedex.Plugins.Core.RPC.Environment> EnvironmentFactory;

        public static Func<object, string> ObjectToString;

        public static Func<string, bool> StringFilter;

        public static Func<ModelUploadJob.ChangeRecord, bool> ItemFilterC;

        public static Func<ModelUploadJob.ChangeRecord, string> ItemNameSelectorB;

        public static Func<ElementRecord, bool> CalbedexFilterA;

        public static Func<ElementRecord, bool> CalbedexFilterB;

        public static Predicate<Calbedex.Plugins.Core.RPC.BoxCADFile> FileMatcher;

        public static Func<Calbedex.Plugins.Core.RPC.BoxCADFile, bool> FileFilter;

        public static Func<CadFileRecord, long> RoomIdSelector;

        public static Func<ElementRecord, bool> CalbedexFilterC;

        public static Func<ElementRecord, bool> CalbedexFilterD;

        public static Func<CadFileRecord, bool> RoomRecordFilter;

        public static Func<ModelUploadJob.ChangeRecord, string> ItemNameSelectorC;

        public static Func<System.Reflection.Assembly, string> AssemblyNameSelector;
            
        public static Func<string, string> StringTransform;

        public static Func<ElementRecord, bool> CalbedexFilterE;

        public static Func<ElementRecord, bool> CalbedexFilterF;

        public static Func<Autodesk.Revit.DB.Line, Autodesk.Revit.DB.XYZ> LineToPoint;

        public static Func<Autodesk.Revit.DB.XYZ, double> PointToDouble;

        public static Func<Autodesk.Revit.DB.XYZ, double> PointToDoubleB;

        public static Func<Autodesk.Revit.DB.XYZ, double> PointToDoubleC;

        public static Func<Autodesk.Revit.DB.Grid, string> GridToName;

        public static Func<Autodesk.Revit.DB.Level, double> LevelToDouble;

        public static Func<Calbedex.Plugins.Core.RPC.BoxCADProperty, Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString> PropertyToKeyValue;

        public static Func<System.Tuple<string, string>, RevitFmRoomMapping> TupleToFmRoomMapping;

        public static Func<System.Tuple<string, string>, RoomLevelMapping> TupleToRoomLevelMapping;

        /// <summary>
        /// Single shared instance. Its methods below fit several static slots, such as ToKeyValue
        /// for PropertyToKeyValue, ToFmRoomMapping for TupleToFmRoomMapping and GetResult for the
        /// ChangeRecord-to-string selectors.
        /// </summary>
        public static readonly DelegateCache Instance = new DelegateCache();

        /// <summary>
        /// Copies PropertyDefinitionMasterID to Key and DummyString to Value.
        /// </summary>
        internal Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString ToKeyValue(Calbedex.Plugins.Core.RPC.BoxCADProperty property)
        {
            Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString kv = new Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString();
            kv.Key = property.PropertyDefinitionMasterID;
            kv.Value = property.DummyString;
            return kv;
        }

        /// <summary>
        /// Item1 goes to CyvaNixMatchName and Item2 to RevitParameterName.
        /// </summary>
        internal RevitFmRoomMapping ToFmRoomMapping(Tuple<string, string> pair)
        {
            RevitFmRoomMapping rfrm = new RevitFmRoomMapping();
            rfrm.CyvaNixMatchName = pair.Item1;
            rfrm.RevitParameterName = pair.Item2;
            return rfrm;
        }

        /// <summary>
        /// Passing null asks Revit for the element's bounding box without reference to any view, so
        /// elements without one return false.
        /// </summary>
        internal bool HasBoundingBox(Autodesk.Revit.DB.Element element)
        {
            return (element.get_BoundingBox(null) != null);
        }

        /// <summary>
        /// Rejects, in order, elements without a view-independent bounding box, Revit and CAD link
        /// types, and elements for which SheetExporter.IsCategoryDefined is false. Every other
        /// element is exportable.
        /// </summary>
        internal bool IsExportable(Autodesk.Revit.DB.Element element)
        {
            if (element.get_BoundingBox(null) == null)
            {
                return false;
            }
            if (element is RevitLinkType)
            {
                return false;
            }
            if (element is CADLinkType)
            {
                return false;
            }
            if (!SheetExporter.IsCategoryDefined(element))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Selects the record's RecordTitle.
        /// </summary>
        internal string GetResult(ModelUploadJob.ChangeRecord record)
        {
            return record.RecordTitle;
        }
    }
}
