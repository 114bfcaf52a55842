internal interface ISchemaSource
{
    Schema GetSchema();
}
