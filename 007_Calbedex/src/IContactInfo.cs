/// <summary>
/// Contact with an ID, a title and a description, exposed as explicit get and set methods rather
/// than properties.
/// </summary>
public interface IContactInfo { long get_Id(); void set_Id(long value); string get_Title(); void set_Title(string value); string get_Description(); void set_Description(string value); }
