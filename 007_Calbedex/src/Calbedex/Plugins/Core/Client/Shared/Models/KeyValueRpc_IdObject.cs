/*
 * Pairs an EntityId key with a value of any type.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    internal class KeyValueRpc_IdObject
    {
        private EntityId key;

        private object value;

        public EntityId Key
        {
            get => this.key;
            set => this.key = value;
        }

        public object Value
        {
            get => this.value;
            set => this.value = value;
        }

        /// <summary>
        /// Yields Value only when it is a string; any other type, or null, gives null rather than
        /// the object's own text.
        /// </summary>
        public override string ToString()
        {
            return this.Value as string;
        }
    }
}
