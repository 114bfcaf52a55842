/*
 * Base for plugin items whose identity is their Guid: equality, ordering and hashing use only
 * Guid, while Name is only for display.
 */
namespace Calbedex.Plugins.Core.Shared.Models
{
   public abstract class Plugin_AbstractData : System.IComparable, IGuidEntity
   {
      public string Name { get; set; }
      public string Guid { get; set; }

      public override bool Equals(object obj)
      {
         return (obj as Plugin_AbstractData)?.Guid == Guid;
      }

      public int CompareTo(object obj)
      {
         // A null Guid, or a null or non-matching argument, sorts before any non-null Guid.
         return string.Compare(Guid, (obj as Plugin_AbstractData)?.Guid);
      }

      public override int GetHashCode()
      {
         int hashCode = -1407724873;
         // The ?? applies to the whole sum, so a null Guid yields 0; otherwise the multiply-add
         // wraps under unchecked arithmetic.
         hashCode = hashCode * -1521134295 + Guid?.GetHashCode() ?? 0;
         return hashCode;
      }

      public override string ToString()
      {
         return Name + " - " + Guid;
      }
   }
}
