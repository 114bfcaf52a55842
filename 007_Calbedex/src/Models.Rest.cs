using System;

internal sealed class Binding
{
    public MessageFactory.IMessage Owner;
    public string Name;
    public string Label;
    public static Binding Create(MessageFactory.IMessage t, string g, string u)
    {
        Binding select=new Binding();
        select.Owner=t;
        select.Name=g;
        select.Label=u;
        return select;
    }
}
