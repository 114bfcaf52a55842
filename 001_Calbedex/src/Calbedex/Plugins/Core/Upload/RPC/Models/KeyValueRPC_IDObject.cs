namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// - Key/Value struct in order to create a Anonymous JSON structures e.g:
    /// 
    ///     [{
    ///        A:  "key string 1"
    ///        B: 123 
    ///      }, {
    ///        A: "key string 2"
    ///        B: 1234 
    ///      }]
    ///  
    /// - Where A is a key value pair and B is an object.
    /// - The {} corresponds to this class; KeyValueObject which is added to the the list.
    /// 
    /// </summary>
    internal class KeyValueRPC_IDObject
    {

        /// <summary>
        /// The upload config ID for the column.
        /// </summary>
        public EntityId Key { get; set; }


        /// <summary>
        /// e.g: some string
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gives null when Value isn't a string, for example a number.
        /// </summary>
        public override string ToString()
        {
            return this.Value as string;
        }

    }
}
