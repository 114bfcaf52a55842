/*
 * Assigns each new element id a sequential code in the low 24 bits and a category type in the top
 * byte; ids already in entries keep their code.
 */
using System;
using Autodesk.Revit.DB;
public sealed class CategoryIdMapper : IdentifierIndex {public bool TryGetElementId(Element e, out int uniqueId, bool graphicsStyle) {
return base.TryGetId(ElementIdExtensions.ToLong(e.Id), out uniqueId, graphicsStyle);}public int GetCategoryCode(Element e, bool graphicsStyle) { long id = ElementIdExtensions.ToLong(e.Id);
if (!entries.ContainsKey(id)) {int type = 0;Category cat = e.Category;if (cat is not null) {string lower = cat.Name.ToLower();
// Room is tested after floor, so it wins when a name matches both.
if (lower.Contains("floor")) type = 1;if (lower.Contains("room")) type = 2;}entries[id] = nextId++ & 0xFFFFFF | type << 24;}
if (graphicsStyle) return entries[id];return entries[id] & 0xFFFFFF; }public override int GetOrAddId(long nientId,bool graph){
throw new NotSupportedException("");
}}
