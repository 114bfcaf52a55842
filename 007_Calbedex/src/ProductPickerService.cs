/*
 * Finds, lists, validates and lets the user pick products (`AccessItem`) for the current document
 * view. `LoadProducts` merges three sources: sites from every configured endpoint, definition or
 * repository item details, and licensed product items from the RPC client. `GetValidatedProduct`
 * resolves the remembered product, preferring the RPC product item unless the repository's last
 * use is at least as recent. `PickProduct` shows `CreateWebView`'s panel and accepts a selection
 * only when `HandleSelection` approves it. Most remote calls are wrapped so that a failure is
 * logged and yields an empty list or null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.RPC.Commands;
using TalbeZa.Core.SharedCommands;

internal sealed class ProductPickerService
{
    private readonly IDocumentView _acvc;

    public ProductPickerService(IDocumentView acvc)
    {
        _acvc = acvc ?? throw new ArgumentNullException( @"acvc" );
    }


    private IServiceHub GetApiController()
    {
        return _acvc.GetServiceHub();
    }


    /// <summary>
    /// With no RPC product item, falls back to the repository selection. Example: a last use at
    /// 10:05 against an item's 10:00 also takes the repository path. Otherwise the site with the
    /// item's `SiteUserId` is wrapped and given the item's ids, or null is returned when no such
    /// site exists.
    /// </summary>
    private AccessItem GetInternalProductFromWeb()
    {
        var productItem = GetProductItem();
        if ( productItem == null )
        {
            return GetInternalProductFromWebProduct();
        }

        var lastUse = GetApiController().GetProjectRepository().GetLastUse();
        var lastUseDate = lastUse?.GetTimestamp();
        // A missing last use or timestamp gives a null here, so the stored product item is kept.
        if ( lastUseDate.HasValue && lastUseDate.Value >= productItem.LastUseDate )
        {
            return GetInternalProductFromWebProduct();
        }

        var bimProjectLocation = GetBimProjects()
                                ?.Find( bimProject => bimProject.SiteUserId == productItem.SiteUserId );

        if (bimProjectLocation == null)
        {
            return null;
        }

        var productFromCustomProductPost =
            new AccessItem(bimProjectLocation);
        productFromCustomProductPost.UpdateId(productItem);
        return productFromCustomProductPost;
    }

    public AccessItem GetValidatedProduct()
    {
        AccessItem product = GetInternalProductFromWeb();
        // A null product yields a Warning from `ValidateProduct`, which is not success, so a null
        // input also returns null.
        return !IsProductValid( product ) ? null : product;
    }

    public bool IsProductValid(AccessItem productWeb)
    {
        return ValidateProduct( _acvc, productWeb ).IsSuccess();
    }

    /// <summary>
    /// Checks run in order: null arguments give Warning, an original custom product without a user
    /// license gives an error, then the object access filter decides Invalid versus Success. Being
    /// static, it needs no service instance.
    /// </summary>
    public static ValidationOutcome2 ValidateProduct(IDocumentView acvc, AccessItem bimProjectLocation)
    {
        if ( acvc == null || bimProjectLocation == null )
        {
            return ValidationOutcome2.CreateWarning();
        }

        if ( bimProjectLocation.IsCustomProduct() &&
             !acvc.UserHasLicense() &&
             bimProjectLocation.IsOriginalCustomProduct() )
        {
            return ValidationOutcome2.CreateError();
        }

        var validationResult =
            ValidationExtensions2.ValidateSingle( new ObjectAccessFilter(), bimProjectLocation );
        return !validationResult.IsValid
            ? ValidationOutcome2.FromValidationResult(validationResult)
            : ValidationOutcome2.CreateSuccess();
    }

    public List<AccessItem> LoadProducts()
    {
        List<ProductItem> productItems;
        var bimProjects = GetBimProjects();
        var cadProgram = CadSessionState.GetCadProgram();
        // Outside Revit, sites carrying the Shared contract are dropped. The check below then
        // finds none, so licensed product items are fetched only under Revit.
        if ( cadProgram != CadProgram.Revit )
        {
            bimProjects = bimProjects.Where(x => !x.BimProjectContracts.Contains(ApplicationInfo.Shared)).ToList();
        }

        var isContractsContainSharedProjects =
            bimProjects.Exists( x => x.BimProjectContracts.Contains( ApplicationInfo.Shared ) );

        productItems = isContractsContainSharedProjects ? GetLicensedProducts() : new List<ProductItem>();

        var validBimProjectLocationsOut = new List<IItemDetails>();
        // A successful definitions query supplies the items; otherwise the repository's item
        // details are used. In that case `defReferencedBimModels` may be null, which is why its
        // later use is null-conditional.
        var defReferencedBimModels = GetDefReferencedModels(out var isValidDefinitions);
        if ( isValidDefinitions )
        {
            defReferencedBimModels.ForEach(x => validBimProjectLocationsOut.Add(x.Value));
        }
        else
        {
            validBimProjectLocationsOut = GetValidBimProjectLocationsOut();
        }


        var allProducts = new List<AccessItem>();
        // Returns an empty list when neither items nor licensed products exist, even if sites were
        // found. Example: 3 sites, 0 items and 0 product items give an empty result.
        if ( ( validBimProjectLocationsOut.Count + productItems.Count ) <= 0 )
        {
            return allProducts;
        }

        allProducts.AddRange(bimProjects.Select(x => new AccessItem(x)));
        foreach ( var item in validBimProjectLocationsOut )
        {
            // An item is merged into the site product whose `SiteUserId` equals the item's
            // `ParentId`; with no such site it becomes a product of its own.
            var productFromCustomProductPost =
                allProducts.Find(x => x.SiteUserId == item.ParentId) ??
                new AccessItem(item);
            productFromCustomProductPost.UpdateId(item);
            // `Find` on the pairs returns a default pair with a null `Key` when no entity id
            // matches, so the definition key falls back to an empty string.
            productFromCustomProductPost.UpdateDefinitionKey(defReferencedBimModels?.Find(x => x.Value.Id.GetValue() == productFromCustomProductPost.ItemEntityId?.GetValue()).Key ?? string.Empty);

            // Make sure not to add the same ID twice
            if ( productFromCustomProductPost.BuildingModelId == 0
                 || !allProducts.Select(x => x.BuildingModelId).Contains(productFromCustomProductPost.BuildingModelId) )
            {
                // A `BuildingModelId` of 0 skips the duplicate check and is always added.
                allProducts.Add(productFromCustomProductPost);
            }
        }

        // Each licensed product item updates the ids of the product built from the site with the
        // same `SiteUserId`.
        foreach ( var item in productItems )
        {
            var productFromVersionPost2 =
                allProducts.Find(x => x.SiteUserId == item.SiteUserId);
            productFromVersionPost2.UpdateId(item);
        }
        // Completed products come first, each group ordered by title.
        return allProducts
            .OrderByDescending(x => x.IsCompleted())
            .ThenBy(x => x.BuildingModelTitle).ToList();
    }
    
    /// <summary>
    /// Returns null with `isValidDefinitions` false when no definition exists. A thrown exception
    /// is logged and also reported as false, with whatever pairs were produced before it.
    /// </summary>
    private List<KeyValuePair<string, IItemDetails>> GetDefReferencedModels(out bool isValidDefinitions)
    {
        List<KeyValuePair<string, IItemDetails>> validDefinitions = null;
        var successfullQuery = false;
        try
        {
            var projectDefinition = GetApiController().GetProjectBIMDefinition();
            if ( projectDefinition != null )
            {
                Logger.LogInfo( @"Location definitions file exists...", null );
                validDefinitions = projectDefinition.GetDefinitionAndReferencedBIMModelPairs( out var successfullQueryOut );
                successfullQuery = successfullQueryOut;
            }
        }
        catch ( Exception x )
        {
            Logger.LogError(@"Invalid definitions file. " + x.Message, x);
            successfullQuery = false;
        }

        isValidDefinitions = successfullQuery;
        return validDefinitions;
    }



    /// <summary>
    /// Any failure is logged by its type and an empty list is returned.
    /// </summary>
    private List<IItemDetails> GetValidBimProjectLocationsOut()
    {
        var currentDefinitionItems = new List<IItemDetails>();
        try
        {
            Logger.LogInfo(ResourceStringLoader.LookupString(1372526058), null);
            currentDefinitionItems = GetApiController().GetProjectRepository().GetItemDetails();
        }
        catch ( Errors.NotFoundFault ex )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372526020), ex);
        }
        catch ( Errors.ApiException ex )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372525977), ex);
        }
        catch ( Errors.AccessFault ex )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372525889), ex);
        }
        catch ( Exception ex )
        {
            Logger.LogError(@"Error GetBimProjectLocationsOut. ", ex);
        }

        return currentDefinitionItems;
    }

    /// <summary>
    /// Each endpoint is queried for the current CAD program separately. A failing endpoint is
    /// logged and skipped, so the others still contribute sites.
    /// </summary>
    private List<UploadPayload> GetBimProjects()
    {
        var bimProjects = new List<UploadPayload>();
        foreach (var endpoint in _acvc.GetConfiguration().GetEndpoints())
        {
            try
            {
                var cadProgram = CadSessionState.GetCadProgram();
                var api = _acvc.GetServiceHub().GetApi(cadProgram, endpoint.Key);
                Logger.LogInfo(ResourceStringLoader.LookupString(1372526506), null);
                var bimProjectsFromController = api.GetSites();
                bimProjects.AddRange(bimProjectsFromController);
            }
            catch (Errors.NotFoundFault ex)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372526464), ex);
            }
            catch (Errors.ApiException ex)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372526415), ex);
            }
            catch (Errors.AccessFault ex)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372526350), ex);
            }
            catch (Exception ex)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372526284), ex);
            }
        }

        return bimProjects;
    }

    /// <summary>
    /// Returns an empty list when there is no RPC client or when the query throws.
    /// </summary>
    private List<ProductItem> GetLicensedProducts()
    {
        var productItems = new List<ProductItem>();
        try
        {
            var productName = _acvc.GetProductName();
            var rpcClient = GetApiController()?.GetRpcClient();

            if ( rpcClient == null )
            {
                return productItems;
            }

            Logger.LogInfo(ResourceStringLoader.LookupString(1372525749), null);
            productItems = rpcClient.GetProductItems(productName);
        }
        catch ( Errors.NotFoundFault x )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372525741), x);
        }
        catch ( Errors.ApiException x )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372525693), x);
        }
        catch ( Errors.AccessFault x )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372525628), x);
        }
        catch ( Exception x )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372526561), x);
        }

        return productItems;
    }

    /// <summary>
    /// The callback stores a product and calls `Start` only after `HandleSelection` approves it. A
    /// null session returns null; otherwise the session is detached and whatever the callback
    /// stored is returned, null if nothing was accepted.
    /// </summary>
    public AccessItem PickProduct(IClientSessionManager sessionManager)
    {
        if ( sessionManager == null )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372526196), null);
            return null;
        }

        AccessItem pickedProduct = null;
        var webViewOptions = CreateWebView(product =>
        {
            if ( !HandleSelection( product ) )
            {
                return;
            }

            pickedProduct = product;
            sessionManager.Start();
        });

        var session = sessionManager.SendCommands<WebViewOptions>(webViewOptions);
        if ( session == null )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372526105), null);
            return null;
        }

        Logger.LogDebug(ResourceStringLoader.LookupString(1372522988), null);
        sessionManager.Detach(session);
        return pickedProduct;
    }

    /// <summary>
    /// Reloads products on every call and makes sure the command list exists before the shared
    /// progress and session commands are appended.
    /// </summary>
    public WebViewOptions CreateWebView(Action<AccessItem> onSelected)
    {
        var products = LoadProducts();
        var currentLanguage = _acvc.GetConfiguration().GetCurrentLanguage();
        var panel = new ProjectSelectorPanel(onSelected, products, currentLanguage);
        var webViewOptions = panel.GetValueSource();
        webViewOptions.SetCommands(webViewOptions.GetCommands() ?? new List<CommandModule>());

        var sharedCommands = new WebViewSharedCommands
        {
            WebViewSharedCommandsBehaviour = new WebProgressService()
        };
        webViewOptions.GetCommands().Add(sharedCommands);
        webViewOptions.GetCommands().Add(new SessionCommands());
        return webViewOptions;
    }

    /// <summary>
    /// Only Success returns true. Unlicensed and Failed show a message box, Invalid reports and
    /// logs the validation result, and Warning, also produced for null inputs, is silently
    /// rejected.
    /// </summary>
    public bool HandleSelection(AccessItem product)
    {
        if ( product == null )
        {
            Logger.LogWarning(ResourceStringLoader.LookupString(1372522939), null);
            return false;
        }

        Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372522906), product.BuildingModelTitle, product.BuildingModelId), null);
        var outcome = ValidateProduct(_acvc, product);
        switch ( outcome.GetStatus() )
        {
            case ValidationStatus.Success:
                return true;
            case ValidationStatus.Unlicensed:
                var licenseOptions = MessageBoxOptions.Cancel;
                licenseOptions.SetDetails(MessageFactory.LicenseRequired.ToLocalizedText()
                                          + ResourceStringLoader.LookupString(1372535153)
                                          + MessageFactory.LicenseContactHint.ToLocalizedText());
                DialogServiceProxy.ShowMessage(licenseOptions);
                return false;
            case ValidationStatus.Invalid:
                ValidationLogger.Report(outcome.GetValidationResult(), MessageBoxOptions.Ok);
                var validationMessage = new MessageFactory.FormattedMessage(ValidationLogger.FormatResult(outcome.GetValidationResult()), Array.Empty<object>());
                if ( !validationMessage.IsEmpty() )
                {
                    Logger.LogError(validationMessage.ToDisplayText(), null);
                }
                return false;
            case ValidationStatus.Failed:
                Logger.LogError(outcome.GetSecondaryText(), null);
                var errorOptions = MessageBoxOptions.Ok;
                errorOptions.SetDetails(outcome.GetPrimaryText());
                DialogServiceProxy.ShowMessage(errorOptions);
                return false;
            case ValidationStatus.Warning:
            default:
                return false;
        }
    }

    /// <summary>
    /// Matches the repository's selected item to a site by `BuildingModelId` equal to the item's
    /// `SourceId`, returning null when either is missing.
    /// </summary>
    private AccessItem GetInternalProductFromWebProduct()
    {
        var itemDetails = GetSelectedItemDetails();
        if ( itemDetails == null )
        {
            return null;
        }

        var bimProjectLocation = GetBimProjects()?.Find(x => x.BuildingModelId == itemDetails.SourceId);
        if ( bimProjectLocation == null )
        {
            return null;
        }

        var product = new AccessItem(bimProjectLocation);
        product.UpdateId(itemDetails);
        return product;
    }

    private IItemDetails GetSelectedItemDetails()
    {
        // Fetching the repository sits outside the try, so only `GetSelectedItem` failures are
        // caught and turned into null.
        var repository = GetApiController().GetProjectRepository();
        Logger.LogDebug(MethodBase.GetCurrentMethod()?.Name + ResourceStringLoader.LookupString(1372522854), null);
        try
        {
            var itemDetails = repository.GetSelectedItem();
            Logger.LogDebug(MethodBase.GetCurrentMethod()?.Name + ResourceStringLoader.LookupString(1372522821) + itemDetails?.Name, null);
            return itemDetails;
        }
        catch ( Exception ex )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372522795), ex);
        }

        return null;
    }

    /// <summary>
    /// Null when there is no RPC client or when the lookup throws.
    /// </summary>
    private ProductItem GetProductItem()
    {
        try
        {
            return GetApiController().GetRpcClient()?.GetProductItem(_acvc.GetProductName());
        }
        catch ( Exception ex )
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372522738), ex);
            return null;
        }
    }
}
