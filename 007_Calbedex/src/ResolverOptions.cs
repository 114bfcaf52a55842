/// <summary>
/// Gets a document view from ave.mgg for a session manager and returns null when there is none.
/// Plain returns the view as is. Raw calls SelectProduct when the view's
/// __n9f2cc7b495b706d29b6d7451 returns false. SelectProduct works inside the scope returned by
/// GetOrOpenDocument: it first takes the picker's validated product, then falls back to PickProduct
/// under a SuppressionScope. If there is still no product, it logs, calls
/// __n6ddce7bd4c74c8b7b72d589d on the view and returns null. Otherwise it passes the product to the
/// view.
/// </summary>
internal sealed class ResolverOptions : IHostConnector
{
    private readonly bool promptForProduct;

    public static readonly ResolverOptions Raw = new ResolverOptions(true);

    public static readonly ResolverOptions Plain = new ResolverOptions(false);

    private ResolverOptions(bool promptForProduct = true)
    {
        this.promptForProduct = promptForProduct;
    }

    public IDocumentView Connect(IClientSessionManager sessionManager)
    {
        IDocumentView view = ave.mgg(sessionManager);
        if (view == null)
        {
            return null;
        }
        if (promptForProduct && !view.__n9f2cc7b495b706d29b6d7451())
        {
            return SelectProduct(view, sessionManager);
        }
        return view;
    }

    private static IDocumentView SelectProduct(IDocumentView view, IClientSessionManager sessionManager)
    {
        AccessItem product;
        ProductPickerService picker = new ProductPickerService(view);
        using (DialogServiceProxy.GetService().GetOrOpenDocument(MessageFactory.tdz))
        {
            product = picker.GetValidatedProduct();
            if (product == null)
            {
                using (new SuppressionScope())
                {
                    product = picker.PickProduct(sessionManager);
                }
            }
            if (product == null)
            {
                Logger.LogInfo(ResourceStringLoader.LookupString(1372521223), null);
                view.__n6ddce7bd4c74c8b7b72d589d();
                return null;
            }
            view.__n41d8e12c2bd2bb6ed2120444(product);
        }
        return view;
    }
}
