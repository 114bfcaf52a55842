/// <summary>
/// What a connection reports about the product it reached; ProductTypeParser reads its deployment.
/// </summary>
public class ProductQuery
{
    public string Deployment { get; set; }
}
