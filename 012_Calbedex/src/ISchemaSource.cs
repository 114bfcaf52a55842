/*
 * Provides a WebViewOptions instance, aliased here as Schema.
 */
using Schema = WebViewOptions;
internal interface ISchemaSource
{
    Schema GetSchema();
}
