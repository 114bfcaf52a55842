namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// KeyValue pair class to convert something like:
    /// "ParameterId": {
    /// "268014": "SHASH00010035"
    /// }
    /// into an actual C# class that will be helpful for serialization.
    /// The ParameterId is a const related to Revit ParameterIds that is provided.
    /// </summary>
    public class KeyValueSharedIntString
    {
        int _key;
        string _Value;
        /// <summary>
        /// Stored as an int, so the JSON key must be an integer in Int32 range; defaults to 0.
        /// </summary>
        public int Key { get => _key; set => _key = value; }
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public string Value { get => _Value; set => _Value = value; }

    }
}
