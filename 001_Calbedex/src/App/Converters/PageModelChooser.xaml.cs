/*
 * Drives a WPF page where the user picks a site, a building and a building model to export the
 * open Revit document to. The page uses the nested ExportViewModel as its DataContext, and the
 * view model fills each list on thread-pool workers. A change in one combo box clears the lists
 * that depend on it and queues the next loader, in the order sites, buildings, models, then export
 * settings. Each list loader preselects the entry that the server's saved export settings point
 * to. The continue method checks the chosen model against the document, copies the selection into
 * the shared options object and raises the continue event. NextEnabled changes are posted back to
 * the thread that built the view model, and the page forwards them through its own event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.RPC;

namespace App.Converters
{
	public sealed partial class ModelSelectionPage : UserControl, IColumnPanel
	{
		/// <summary>
		/// Invoked by NewUploadLink_Click after the UseNewUpload flag has been saved to the user
		/// config. When it is null, the link only saves the flag.
		/// </summary>
		public Action UseNewUploadChanged;

		public ModelSelectionPage()
		{
			InitializeComponent();
			// Outside the designer, a new view model becomes the DataContext and the page
			// subscribes to its next-enabled notifications. SetViewModel later replaces only the
			// DataContext and does not move this subscription to the new view model.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				ExportViewModel viewModel = new ExportViewModel();
				this.DataContext = viewModel;
				GetViewModel().AddRefreshListener(new EventHandler(this.OnNextEnabledChanged));
			}
		}

		/// <summary>
		/// Returns the view model's Options. Options must be set through the setter before any
		/// loader or the continue method runs, because those dereference it without a check.
		/// </summary>
		public dje_qLGXNC9MKWT4686FZK7RWP5VGYJ9ECDM2XDH5Z3M7XQULPS4N3W2BCEB7S294X422CR9WN85CGWTZ8DPZU5CSR22QF88JPH9F6DHUWLZ_dortatix GetOptions()
		{
			return GetViewModel().Options;
		}

		/// <summary>
		/// Passes the options on to the view model
		/// </summary>
		public dje_qLGXNC9MKWT4686FZK7RWP5VGYJ9ECDM2XDH5Z3M7XQULPS4N3W2BCEB7S294X422CR9WN85CGWTZ8DPZU5CSR22QF88JPH9F6DHUWLZ_dortatix Options
		{
			// The property is write-only. The value is kept on the view model, and GetOptions
			// reads it back from there.
			set
			{
				GetViewModel().Options = value;
			}
		}

		/// <summary>
		/// Displayed when the page is selected
		/// </summary>
		public string Title
		{
			get
			{
				return ResourceStrings.jrj(874439486);
			}
		}

		/// <summary>
		/// The getter returns the constant false, so this page is never skipped.
		/// </summary>
		public bool SkipPage
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Raised when the user continues with the chosen model
		/// </summary>
		public event ExportCallback dje_qBJCTUQS2G78XPSZFHCC2NV8UJA_dortatix;

		/// <summary>
		/// Raised when the next enabled property changes
		/// </summary>
		public event EventHandler dje_qH5TN88K3HL3B6BHQ2Q6VRPL3DX_dortatix;

		/// <summary>
		/// Enables the next button on the page
		/// </summary>
		public bool NextEnabled
		{
			get
			{
				return GetViewModel().NextEnabled;
			}
		}

		/// <summary>
		/// Passes the view model's sender and arguments through unchanged. RaiseNextEnableChanged
		/// passes null for both, so subscribers receive nulls.
		/// </summary>
		private void OnNextEnabledChanged(object sender, EventArgs e)
		{
			if (this.dje_qH5TN88K3HL3B6BHQ2Q6VRPL3DX_dortatix != null)
			{
				this.dje_qH5TN88K3HL3B6BHQ2Q6VRPL3DX_dortatix(sender, e);
			}
		}

		/// <summary>
		/// Clears the site list and fetches the sites on a worker thread
		/// </summary>
		public void LoadSites()
		{
			// Empties the site list and disables the site box before the worker refills it. The
			// Dispatcher is passed as the state because LoadSitesWorker casts it to run
			// ObtainProjectGuid on the UI thread.
			GetViewModel().Sites = new List<object>();
			GetViewModel().SitesEnabled = false;
			GetViewModel().NewUploadVisibility = ResourceStrings.jrj(874439463);
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadSitesWorker), this.Dispatcher);
		}

		/// <summary>
		/// Validates the chosen site, building and model and prepares the export
		/// </summary>
		public void __n909647bd6f4ccce6bde9b107()
		{
			// Returns early without validating or changing anything when no handler is attached to
			// the continue event.
			if (this.dje_qBJCTUQS2G78XPSZFHCC2NV8UJA_dortatix == null)
			{
				return;
			}
			ExportViewModel viewModel = GetViewModel();
			ViewSite viewSite = (ViewSite)viewModel.SelectedSite;
			int siteId = viewSite.ID;
			string proxyUrl = viewSite.ProxyUrl;
			int adminSiteRightsId = viewSite.AdminSiteRightsID;
			ViewBuilding viewBuilding = (ViewBuilding)viewModel.SelectedBuilding;
			int buildingId = viewBuilding.BuildingID;
			int buildingBaseId = viewBuilding.BaseID;
			ExportViewModel.ModelItem modelItem = (ExportViewModel.ModelItem)viewModel.SelectedModelItem;
			// The entry with a null Model, which the model loader adds as an extra entry, gives
			// model id 0 here.
			int viewBuildingModelID = (modelItem.Model != null) ? modelItem.Model.ID : 0;
			string text = null;
			if (modelItem.Model != null && modelItem.Model.MainUpload != null)
			{
				text = modelItem.Model.MainUpload.ExternalID;
			}
			// A model whose main upload carries an external id from a different project is refused
			// with a message. A model without an upload, or an upload without an external id,
			// leaves text null and passes this check.
			if (text != null && text != viewModel.ProjectUniqueId)
			{
				MessageBox.Show(ResourceStrings.jrj(874439511));
				return;
			}

			ExportApi api = viewModel.Options.GetLogin();
			// A null answer from the server shows the same generic failure message used by the
			// exporter catch below, and the method stops.
			BuildingModelSelection selection = api.RequestModelSelection(siteId, buildingId, viewBuildingModelID, viewModel.ProjectUniqueId, viewModel.ProjectKey);
			if (selection == null)
			{
				MessageBox.Show(ResourceStrings.jrj(874438905));
				return;
			}
			string text3 = selection.BuildingModelExternalId;
			// A blank external id is treated as missing. For example, "  " becomes null, and a new
			// GUID string then serves as the local job id. text3 itself, possibly null, is still
			// stored in ohd further down.
			if ((text3 != null) && (text3.Trim() == string.Empty))
			{
				text3 = null;
			}
			string localJobGUID = text3;
			if (text3 == null)
			{
				localJobGUID = Guid.NewGuid().ToString();
			}

			// Check that the views, sheets or rooms exported before still exist in this model
			bool modelMatches = false;
			// The UTF-8 bytes of the job id are the second argument to ToIfcGuid. Each stored id
			// is therefore compared both with that hashed form and with the raw UniqueId.
			byte[] uniqueIdBytes = Encoding.UTF8.GetBytes(localJobGUID);
			DrawingExportSettings drawingSettings = api.GetExportSettings(buildingId, viewBuildingModelID);
			string selectedGeometry = null;
			// A saved geometry selection is parsed for the view check below and is also copied
			// into the options as it stands.
			if (drawingSettings.BuildingModel?.MainUpload?.GeometrySelection != null)
			{
				selectedGeometry = GeometryHelper.ParseUniqueId(drawingSettings.BuildingModel.MainUpload.GeometrySelection);
				GetOptions().SetGeometrySelection(drawingSettings.BuildingModel.MainUpload.GeometrySelection);
			}
			// When drq holds for the sheets, the views, or the non-null rooms, something was
			// exported before and the document has to contain it. Otherwise the else branch
			// accepts the model straight away.
			if (ListHelper.drq<ViewFragment>(drawingSettings.Sheets) || ListHelper.drq<ViewFragment>(drawingSettings.Views) || (drawingSettings.Rooms != null && ListHelper.drq<ViewRoom>(drawingSettings.Rooms)))
			{
				// The first test looks for an exportable view whose hashed or raw UniqueId equals
				// the saved geometry selection.
				if (!string.IsNullOrWhiteSpace(selectedGeometry))
				{
					foreach (View view in ElementHelper.GetExportableViews(GetOptions().GetDocument()))
					{
						if (ElementHelper.ToIfcGuid(view.UniqueId, uniqueIdBytes) == selectedGeometry || view.UniqueId == selectedGeometry)
						{
							modelMatches = true;
							break;
						}
					}
				}
				if (!modelMatches)
				{
					// If the geometry test fails, previously exported sheets and views are checked
					// first. Rooms are used only when drq holds for neither sheets nor views.
					if (ListHelper.drq<ViewFragment>(drawingSettings.Sheets) || ListHelper.drq<ViewFragment>(drawingSettings.Views))
					{
						// Either list may be null even when the other passed the check above, so a
						// null list is treated as empty.
						string[] fragmentIds = Enumerable.Concat<ViewFragment>((IEnumerable<ViewFragment>)drawingSettings.Sheets ?? Enumerable.Empty<ViewFragment>(), (IEnumerable<ViewFragment>)drawingSettings.Views ?? Enumerable.Empty<ViewFragment>()).Select(fragment => fragment.ExternalID).ToArray();
						// Takes the ExternalIDs of all sheets and views together and accepts the
						// model as soon as one view of the document matches one of them, either
						// hashed or raw.
						foreach (View view in ElementHelper.GetViews(GetOptions().GetDocument(), true, true))
						{
							string hashedId = ElementHelper.ToIfcGuid(view.UniqueId, uniqueIdBytes);
							if (fragmentIds.Contains(hashedId) || fragmentIds.Contains(view.UniqueId))
							{
								modelMatches = true;
								break;
							}
						}
					}
					else
					{
						// roomIds is a lazy query, so Contains evaluates it again for each spatial
						// element the collector returns.
						IEnumerable<string> roomIds = drawingSettings.Rooms.Select(room => room.UniqueID);
						modelMatches = new FilteredElementCollector(GetOptions().GetDocument()).OfClass(typeof(SpatialElement)).Any(element => roomIds.Contains(ElementHelper.ToIfcGuid(element.UniqueId, uniqueIdBytes)) || roomIds.Contains(element.UniqueId));
					}
				}
			}
			else
			{
				modelMatches = true;
			}
			// Nothing previously exported was found in this document, so the export is refused.
			if (!modelMatches)
			{
				MessageBox.Show(ResourceStrings.jrj(874438675));
				return;
			}

			// The server can ask for confirmation. Answering No stops the method before any option
			// is written.
			if (selection.ShowMsgBox && MessageBox.Show(selection.DisplayMessage, selection.Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
			{
				return;
			}

			// These values must be written before the branch below, which reads ohj back from the
			// options. If a later step returns early, these values stay in the options.
			GetOptions().ohi = siteId;
			GetOptions().oid = proxyUrl;
			GetOptions().ohj = adminSiteRightsId;
			GetOptions().ohl = buildingId;
			GetOptions().ohm = buildingBaseId;
			GetOptions().ohn = viewBuildingModelID;
			GetOptions().ohd = text3;
			GetOptions().ohe = text;
			GetOptions().ohv = modelItem.ModelName;
			GetOptions().ohu = modelItem.Surroundings;
			// With surroundings on, ohw is forced true, ohy and ohz are forced false, and oiq and
			// oip are replaced by new empty lists.
			if (GetOptions().ohu)
			{
				GetOptions().ohw = true;
				GetOptions().ohy = false;
				GetOptions().ohz = false;
				GetOptions().oiq = new List<dje_qLGXNC9MKWT4686FZK7RWP5VGYJ9ECDM2XDH5Z3M7XQULPS4N3W2BCEB7S294X422CR9WN85CGWTZ8DPZU5CSR22QF88JPH9F6DHUWLZ_dortatix.OptionItem>();
				GetOptions().oip = new List<dje_qLGXNC9MKWT4686FZK7RWP5VGYJ9ECDM2XDH5Z3M7XQULPS4N3W2BCEB7S294X422CR9WN85CGWTZ8DPZU5CSR22QF88JPH9F6DHUWLZ_dortatix.OptionItem>();
			}
			// A failure in this call is only logged. The flow goes on to the upload token and
			// exporter steps.
			try
			{
				if (RevitSettings.hup != null)
				{
					RevitSettings.hup.bpw(adminSiteRightsId);
				}
			}
			catch (Exception ex)
			{
				LogManager.Instance().LogError(ResourceStrings.jrj(874439158), ex, false, true);
			}
			string str = RevitSettings.GetUploadToken();
			// The FM branch fills oig from the FM connection. Otherwise the exporter is built only
			// when GetUploadToken returns a non-blank value.
			if (GetOptions().oih)
			{
				// For admin site rights id 1344 or 1345, oid is replaced with a resource string,
				// the same rule LoadBuildingsWorker applies.
				if (adminSiteRightsId == 1344 || adminSiteRightsId == 1345)
				{
					GetOptions().oid = ResourceStrings.jrj(874439173);
				}
				GetOptions().oig = GetOptions().GetFmService().GetSpaceIdLimit(GetOptions().ohj);
			}
			else if (!string.IsNullOrWhiteSpace(str))
			{
				// Building the exporter and reading upload settings can fail. A missing model
				// shows the exception's own text, an incompatible model shows a fixed message, and
				// any other error shows the generic failure. Every one of these returns without
				// setting oht or raising the event.
				try
				{
					RevitExporter exporter = new RevitExporter(GetOptions().ohh, default(ExportHandle), str, CADProgramEnum.Revit);
					GetOptions().ohk = exporter.GetUploadSettings(adminSiteRightsId, viewBuildingModelID);
				}
				catch (Exception ex)
				{
					if (ex is RevitExporter.MissingModelException)
					{
						MessageBox.Show(ex.Message);
					}
					else if (ex is RevitExporter.IncompatibleModelException)
					{
						MessageBox.Show(ResourceStrings.jrj(874408807));
					}
					else
					{
						MessageBox.Show(ResourceStrings.jrj(874438905));
					}
					return;
				}
			}
			// The job id is set last, just before the continue event, so only a fully validated
			// selection reaches the handler with it.
			GetOptions().oht = localJobGUID;
			this.dje_qBJCTUQS2G78XPSZFHCC2NV8UJA_dortatix();
		}

		public ExportViewModel GetViewModel()
		{
			// Throws InvalidCastException if the DataContext is not an ExportViewModel.
			return (ExportViewModel)this.DataContext;
		}

		public void SetViewModel(ExportViewModel viewModel)
		{
			this.DataContext = viewModel;
		}

		/// <summary>
		/// Clears every list that depends on the site, including the FM building infos, and
		/// disables Next. The Dispatcher is passed because LoadBuildingsWorker uses it to show
		/// version prompts on the UI thread.
		/// </summary>
		private void SiteComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			GetViewModel().Buildings = new List<object>();
			GetViewModel().FmBuildingInfos = new List<FmBuildingInfo>();
			GetViewModel().BuildingsEnabled = false;
			GetViewModel().BuildingModels = new List<object>();
			GetViewModel().BuildingModelsEnabled = false;
			GetViewModel().NextEnabled = false;
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadBuildingsWorker), this.Dispatcher);
		}

		private void BuildingComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			GetViewModel().BuildingModels = new List<object>();
			GetViewModel().BuildingModelsEnabled = false;
			GetViewModel().NextEnabled = false;
			// No state is passed because LoadBuildingModelsWorker ignores it. Other handlers also
			// call this method directly with null arguments to reload the models.
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadBuildingModelsWorker));
		}

		private void ModelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Runs only when an item was added, so a change that only removes the selection does
			// not start a settings request.
			if (e.AddedItems.Count > 0)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().RefreshExportSettings));
			}
		}

		private void FmBuildingComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (GetViewModel().SelectedFmBuilding == null)
			{
				return;
			}
			// An FM building without a BIM base id is sent to LinkBuilding first. The buildings are then
			// reloaded on this thread so the new building can be found below.
			if (!GetViewModel().SelectedFmBuilding.BimBuildingBaseId.HasValue)
			{
				// An FM building without a BIM base id is linked first. The buildings are then
				// reloaded on this thread, where Dispatcher.Invoke runs its delegate directly
				// because the caller already owns the dispatcher.
				GetOptions().GetFmService().LinkBuilding(GetViewModel().SelectedFmBuilding.MasterId);
				GetViewModel().LoadBuildingsWorker(this.Dispatcher);
			}
			// LoadBuildingsWorker may have replaced SelectedFmBuilding during the reload, which is
			// why the null-conditional is used. A building is picked by matching BaseID, and the
			// models are then loaded for it.
			GetViewModel().SelectedBuilding = GetViewModel().Buildings
				.Where(item => item is ViewBuilding)
				.FirstOrDefault(item => (item as ViewBuilding).BaseID == GetViewModel().SelectedFmBuilding?.BimBuildingBaseId);
			BuildingComboBox_SelectionChanged(null, null);
		}

		private void HelpLink_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(ResourceStrings.jrj(874418660));
		}

		private void NewUploadLink_Click(object sender, RoutedEventArgs e)
		{
			UserConfig.SetProperty<bool>(config => config.UseNewUpload, true);
			if (this.UseNewUploadChanged != null)
			{
				this.UseNewUploadChanged();
			}
		}

		private void EditButton_Click(object sender, RoutedEventArgs e)
		{
			// Climbs the visual tree to find the owning Window for the dialog. If there is none,
			// the dialog gets a null owner.
			DependencyObject parent = this;
			while (parent != null && !(parent is Window))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}
			int? buildingId = ((ViewBuilding)GetViewModel().SelectedBuilding).BuildingID;
			ExportViewModel.ModelItem modelItem = GetViewModel().SelectedModelItem as ExportViewModel.ModelItem;
			bool hasSheets = false;
			ModelDialog dialog;
			if (modelItem != null && buildingId.HasValue)
			{
				try
				{
					// The dialog is told whether the model has exported sheets. Any failure in
					// this server call leaves hasSheets false.
					hasSheets = GetOptions().GetLogin().GetExportSettings(buildingId.Value, modelItem.Model.ID).Sheets.Count > 0;
				}
				catch
				{
				}
				dialog = new ModelDialog(parent as Window, modelItem.ModelName, modelItem.Surroundings, hasSheets);
			}
			else
			{
				// Without a model item, the dialog opens with an empty name and surroundings off.
				dialog = new ModelDialog(parent as Window, string.Empty, false, hasSheets);
			}
			DialogService.GetInstance().ShowDialog(dialog, null, null);
			if (modelItem != null)
			{
				// Only a confirmed dialog applies the edited name and surroundings.
				// The true argument strips the old name suffix before adding the new one.
				if (dialog.DialogResult == true)
				{
					modelItem.ModelName = dialog.ModelName;
					modelItem.Surroundings = dialog.Surroundings;
					ExportViewModel.ApplyModelName(modelItem, true);
				}
			}
			else
			{
				// Without a model item, the building models are reloaded after the dialog closes,
				// whatever its result.
				BuildingComboBox_SelectionChanged(this, null);
			}
		}

		private void ChooseFmBuildingButton_Click(object sender, RoutedEventArgs e)
		{
			FmBuildingCollection fmBuildingList = new FmBuildingCollection(GetViewModel().FmBuildingInfos);
			DialogService.GetInstance().ShowDialog(fmBuildingList, null, null);
			// When nzo is null after the dialog closes, the method returns and nothing changes.
			if (fmBuildingList.nzo == null)
			{
				return;
			}
			// Follows the same linking and reload steps as FmBuildingComboBox_SelectionChanged.
			// The FM entry is then looked up again by MasterId in the reloaded list, and the
			// building is matched by BaseID.
			if (!fmBuildingList.nzo.BimBuildingBaseId.HasValue)
			{
				GetOptions().GetFmService().LinkBuilding(fmBuildingList.nzo.MasterId);
				GetViewModel().LoadBuildingsWorker(this.Dispatcher);
			}
			GetViewModel().SelectedFmBuilding = GetViewModel().FmBuildingInfos.FirstOrDefault(info => info.MasterId == fmBuildingList.nzo.MasterId);
			GetViewModel().SelectedBuilding = GetViewModel().Buildings
				.Where(item => item is ViewBuilding)
				.FirstOrDefault(item => (item as ViewBuilding).BaseID == GetViewModel().SelectedFmBuilding.BimBuildingBaseId);
		}

		/// <summary>
		/// Holds the lists, selections and enabled flags that the page binds to. Each setter raises
		/// PropertyChanged only when the value differs. Lists and selections are compared by
		/// reference, flags and strings by value. The worker methods set these properties from
		/// thread-pool threads.
		/// </summary>
		public class ExportViewModel : INotifyPropertyChanged
		{
			private ExportSettings _ExportSettings;

			public string ProjectUniqueId;

			public string ProjectKey;

			/// <summary>
			/// Holds one list of sites per account, in the same order as GetAccounts returns them.
			/// A group's index is the session key that LoadBuildingsWorker sets for a chosen site.
			/// </summary>
			public List<List<ViewSite>> SiteGroups;

			private List<object> _Sites;

			private object _SelectedSite;

			private List<object> _Buildings;

			private object _SelectedBuilding;

			private List<FmBuildingInfo> _FmBuildingInfos;

			private FmBuildingInfo _SelectedFmBuilding;

			private List<object> _BuildingModels;

			private object _SelectedModelItem;

			private bool _SitesEnabled;

			private bool _BuildingsEnabled;

			private bool _BuildingModelsEnabled;

			private bool _NextEnabled;

			private string _Message;

			private string _AccountRestrictions;

			private string _NewUploadVisibility;

			private EventHandler _NextEnableChanged;

			/// <summary>
			/// Set once the new-version prompt has been shown, so each view model asks about a new
			/// version only once.
			/// </summary>
			public bool newVersionNotified;

			/// <summary>
			/// AsyncOperationManager captures the SynchronizationContext current at construction.
			/// Posts therefore run on the thread that created the view model, which is the UI
			/// thread when the page constructor creates it.
			/// </summary>
			private readonly AsyncOperation _operation = AsyncOperationManager.CreateOperation(null);

			public ExportViewModel()
			{
				// The lists start empty rather than null, so bindings and lookups work before any
				// loader runs.
				this._Sites = new List<object>();
				this._Buildings = new List<object>();
				this._BuildingModels = new List<object>();
			}

			public dje_qLGXNC9MKWT4686FZK7RWP5VGYJ9ECDM2XDH5Z3M7XQULPS4N3W2BCEB7S294X422CR9WN85CGWTZ8DPZU5CSR22QF88JPH9F6DHUWLZ_dortatix Options
			{
				get;
				set;
			}

			public event PropertyChangedEventHandler PropertyChanged;

			/// <summary>
			/// Adds the handler without a lock. The loop retries whenever another thread changed
			/// the field between the read and the CompareExchange.
			/// </summary>
			public void AddRefreshListener(EventHandler handler)
			{
				EventHandler eventHandler = this._NextEnableChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._NextEnableChanged, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			/// <summary>
			/// Removes a handler using the same compare-and-swap retry as AddRefreshListener.
			/// </summary>
			public void RemoveRefreshListener(EventHandler handler)
			{
				EventHandler eventHandler = this._NextEnableChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._NextEnableChanged, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			/// <summary>
			/// Fetches the sites of every server and preselects the site of the last export
			/// </summary>
			/// <param name="state"></param>
			internal void LoadSitesWorker(object state)
			{
				((Dispatcher)state).Invoke(new System.Windows.Forms.MethodInvoker(this.ObtainProjectGuid), Array.Empty<object>());
				// One ExportApi is created per account from oha, using ohh and the account's qky.
				List<ExportApi> apis = new List<ExportApi>();
				foreach (ExportTarget target in this.Options.oha.GetAccounts())
				{
					apis.Add(new ExportApi(this.Options.ohh, target.qky));
				}
				this.SiteGroups = new List<List<ViewSite>>();
				List<object> obj = new List<object>();
				// Items are added to obj only after every account returns its sites, so a failure
				// leaves one error status item. SiteGroups can still hold the groups fetched
				// before the failure. For example, 0 sites gives a status item only, 1 site gives
				// just that site, and 3 sites gives a prompt item followed by the three sites.
				try
				{
					foreach (ExportApi api in apis)
					{
						this.SiteGroups.Add(api.GetSites());
					}
					List<ViewSite> allSites = this.SiteGroups.SelectMany(sites => sites).ToList();
					if (allSites.Count > 1)
					{
						obj.Add(new StatusItem<string>(ResourceStrings.jrj(874440001)));
					}
					else if (allSites.Count == 0)
					{
						obj.Add(new StatusItem<string>(ResourceStrings.jrj(874440053)));
					}
					obj.AddRange(allSites);
				}
				catch (Exception)
				{
					obj.Add(new StatusItem<string>(ResourceStrings.jrj(874439311)));
				}

				// obj always has at least one entry at this point, so obj[0] is a safe default: a
				// status item, or the only site when there is exactly one.
				object obj2 = obj[0];
				int groupIndex = 0;
				bool matchFound = false;
				// Asks each account in turn for its saved settings until a match is found. The
				// site must have the saved id and also belong to that account's group, which
				// separates equal ids from different accounts. ExportSettings ends up holding the
				// settings from the last account that was queried.
				foreach (ExportApi api in apis)
				{
					if (groupIndex < this.SiteGroups.Count && !matchFound)
					{
						ExportSettings exportSettings = null;
						try
						{
							// Site id 0 and model id 0 ask for the settings saved for this project
							// without a site or model.
							exportSettings = api.GetExportSettingsAndUpdateLastUsedDate(0, this.ProjectUniqueId, this.ProjectKey, 0);
						}
						catch
						{
						}
						this.ExportSettings = exportSettings;
						if (exportSettings != null && exportSettings.SelectedSiteID != 0)
						{
							foreach (object item in obj)
							{
								if (item is ViewSite)
								{
									ViewSite site = item as ViewSite;
									if (site.ID == exportSettings.SelectedSiteID && this.SiteGroups[groupIndex].Contains(site))
									{
										obj2 = site;
										matchFound = true;
										break;
									}
								}
							}
						}
					}
					groupIndex++;
				}

				// This combines the site name with all the applications that are associated.
				foreach (object item in obj)
				{
					ViewSite site = item as ViewSite;
					if (site != null)
					{
						StringBuilder text = new StringBuilder();
						foreach (ViewSiteApplicationTypeEnum application in Enumerable.Distinct<ViewSiteApplicationTypeEnum>(site.Applications))
						{
							if (text.Length > 0)
							{
								text.Append(ResourceStrings.jrj(874389341));
							}
							string text2 = application.ToString().Replace(ResourceStrings.jrj(874439337), ResourceStrings.jrj(874439387)).Replace(ResourceStrings.jrj(874439369), ResourceStrings.jrj(874439419))
								.Replace(ResourceStrings.jrj(874439407), ResourceStrings.jrj(874439186));
							text.Append(text2);
						}
						if (text.Length > 0)
						{
							site.Name = text.ToString() + ResourceStrings.jrj(874426359) + site.Name;
						}
					}
				}
				this.SelectedSite = obj2;
				this.Sites = obj;
				// Account restrictions are shown only when a real site, not a status item, ends up
				// selected.
				if (this.ExportSettings != null && this.SelectedSite is ViewSite)
				{
					this.AccountRestrictions = this.ExportSettings.ModelConflictMessage;
				}
				this.SitesEnabled = true;
			}

			/// <summary>
			/// Fetches the buildings of the selected site and checks the server version
			/// </summary>
			/// <param name="state"></param>
			internal void LoadBuildingsWorker(object state)
			{
				// With a status item selected, the restrictions are cleared and the building list
				// stays empty and disabled.
				if (!(this.SelectedSite is ViewSite))
				{
					this.AccountRestrictions = string.Empty;
					return;
				}
				ViewSite viewSite = (ViewSite)this.SelectedSite;
				// Selects the session of the account whose group contains the site, on both oha
				// and RevitSettings.huo.
				for (int i = 0; i < this.SiteGroups.Count; i++)
				{
					if (this.SiteGroups[i].Contains(viewSite))
					{
						this.Options.oha.SetSessionKey(i);
						RevitSettings.huo.SetSessionKey(i);
						break;
					}
				}
				// Setting IsRevitFM writes Options.oih. In this branch oid, ohj and oig are set
				// the same way the continue method sets them for FM sites.
				if (viewSite.Applications.Contains(ViewSiteApplicationTypeEnum.CyvaNix))
				{
					this.IsRevitFM = true;
					this.Options.oid = viewSite.ProxyUrl;
					if (viewSite.AdminSiteRightsID == 1344 || viewSite.AdminSiteRightsID == 1345)
					{
						this.Options.oid = ResourceStrings.jrj(874439173);
					}
					this.Options.ohj = viewSite.AdminSiteRightsID;
					this.Options.oig = this.Options.GetFmService().GetSpaceIdLimit(this.Options.ohj);
				}
				else
				{
					this.IsRevitFM = false;
				}
				ExportApi api = this.Options.GetLogin();
				// Unless ojf is set, the server version is checked and the prompts run on the UI
				// thread. Either an exit answer or a failed request ends the method before
				// BuildingsEnabled is set, so the building box stays disabled.
				if (!this.Options.ojf)
				{
					try
					{
						ResponseVersionInfo versionInfo = api.GetVersionInfo(ResourceStrings.jrj(874419415));
						bool shouldExit = false;
						((Dispatcher)state).Invoke(new System.Windows.Forms.MethodInvoker(() => { shouldExit = this.ShowPrompts(versionInfo); }), Array.Empty<object>());
						if (shouldExit)
						{
							return;
						}
					}
					catch
					{
						MessageBox.Show(ResourceStrings.jrj(874389059));
						return;
					}
				}
				ExportSettings exportSettings = null;
				try
				{
					exportSettings = api.GetExportSettingsAndUpdateLastUsedDate(viewSite.ID, this.ProjectUniqueId, this.ProjectKey, 0);
				}
				catch
				{
				}
				this.ExportSettings = exportSettings;
				if (this.ExportSettings != null)
				{
					this.AccountRestrictions = this.ExportSettings.ModelConflictMessage;
				}
				ViewBuilding[] buildings;
				try
				{
					buildings = api.GetBuildings(viewSite.ID).ToArray();
				}
				catch
				{
					buildings = null;
				}
				List<object> list3 = new List<object>();
				// Builds the building list the same way as the site list: a failure gives an error
				// item, 0 buildings a status item, more than 1 a prompt item followed by the
				// buildings, and exactly 1 just that building.
				if (buildings == null)
				{
					list3.Add(new StatusItem<string>(ResourceStrings.jrj(874439311)));
				}
				else
				{
					if (buildings.Length > 1)
					{
						list3.Add(new StatusItem<string>(ResourceStrings.jrj(874439247)));
					}
					else if (buildings.Length == 0)
					{
						list3.Add(new StatusItem<string>(ResourceStrings.jrj(874439287)));
					}
					list3.AddRange(buildings);
				}
				// Defaults to the first entry, then prefers the building whose id matches the
				// saved SelectedBuildingID.
				object obj = list3[0];
				if (exportSettings != null && exportSettings.SelectedBuildingID != 0)
				{
					foreach (object obj2 in list3)
					{
						if (obj2 is ViewBuilding)
						{
							ViewBuilding viewBuilding = obj2 as ViewBuilding;
							if (viewBuilding.BuildingID == exportSettings.SelectedBuildingID)
							{
								obj = viewBuilding;
								break;
							}
						}
					}
				}
				this.SelectedBuilding = obj;
				this.Buildings = list3;
				// For FM sites, the FM building whose BIM base id equals the selected building's
				// BaseID is preselected. A failure is logged, and the method still continues to
				// enable the buildings.
				if (this.Options.oih)
				{
					try
					{
						this.FmBuildingInfos = this.Options.GetFmService().GetFmBuildings();
						List<FmBuildingInfo> fmBuildingInfos = this.FmBuildingInfos;
						FmBuildingInfo fmBuildingInfo;
						if (fmBuildingInfos == null)
						{
							fmBuildingInfo = null;
						}
						else
						{
							fmBuildingInfo = Enumerable.FirstOrDefault<FmBuildingInfo>(fmBuildingInfos, (FmBuildingInfo a) => a.BimBuildingBaseId.HasValue && a.BimBuildingBaseId == (this.SelectedBuilding as ViewBuilding)?.BaseID);
						}
						this.SelectedFmBuilding = fmBuildingInfo;
					}
					catch (Exception ex)
					{
						LogManager.Instance().LogError(ResourceStrings.jrj(874439565) + ex.Message + ResourceStrings.jrj(874391431), ex, true, true);
					}
				}
				this.BuildingsEnabled = true;
			}

			/// <summary>
			/// Refreshes the export settings for the currently selected model
			/// </summary>
			/// <param name="state"></param>
			internal void RefreshExportSettings(object state)
			{
				ExportApi api = this.Options.GetLogin();
				// Next is enabled for any ModelItem, including the entry with a null Model, which
				// sends model id 0 to the server.
				this.NextEnabled = this.SelectedModelItem is ModelItem;
				ViewBuildingModel viewModel = null;
				if (this.NextEnabled)
				{
					viewModel = ((ModelItem)this.SelectedModelItem).Model;
				}
				ViewBuildingModel viewBuildingModel = viewModel;
				ViewSite viewSite = this.SelectedSite as ViewSite;
				ExportSettings exportSettings = null;
				try
				{
					exportSettings = api.GetExportSettingsAndUpdateLastUsedDate((viewSite != null) ? viewSite.ID : 0, this.ProjectUniqueId, this.ProjectKey, (viewBuildingModel != null) ? viewBuildingModel.ID : 0);
				}
				catch
				{
					// On failure, a message is put in the restrictions and ExportSettings is set
					// to null below.
					this.AccountRestrictions = ResourceStrings.jrj(874439679);
				}
				this.ExportSettings = exportSettings;
				if (exportSettings != null)
				{
					this.AccountRestrictions = exportSettings.ModelConflictMessage;
				}
			}

			/// <summary>
			/// Appends the model name to the displayed file name
			/// </summary>
			/// <param name="viewModel"></param>
			/// <param name="CanChange"></param>
			internal static void ApplyModelName(ModelItem viewModel, bool CanChange)
			{
				// With CanChange, everything from the first occurrence of the separator onward is
				// cut off. A model name that is not empty and differs from the excluded resource
				// value is then appended after the separator. For example, "a.rvt" with model name
				// "M" becomes "a.rvt", the separator, and "M". Renaming to "N" with CanChange true
				// cuts back to "a.rvt" and appends "N".
				string text = ResourceStrings.jrj(874388966);
				if (viewModel.FileName.Contains(text) && CanChange)
				{
					viewModel.FileName = viewModel.FileName.Substring(0, viewModel.FileName.IndexOf(text));
				}
				if (viewModel.ModelName != ResourceStrings.jrj(874439454) && viewModel.ModelName != string.Empty)
				{
					viewModel.FileName = viewModel.FileName + text + viewModel.ModelName;
				}
			}

			/// <summary>
			/// Fetches the building models of the currently selected building
			/// </summary>
			/// <param name="state"></param>
			internal void LoadBuildingModelsWorker(object state)
			{
				// Returns when no real building is selected, leaving the model box disabled and
				// Next off.
				if (!(this.SelectedBuilding is ViewBuilding))
				{
					return;
				}
				ViewBuilding selectedBuilding = (ViewBuilding)this.SelectedBuilding;
				ExportApi api = this.Options.GetLogin();
				List<ViewBuildingModel> list = null;
				try
				{
					list = api.GetBuildingModels(selectedBuilding.BuildingID);
				}
				catch
				{
					list = null;
				}
				// Levels allowed are fetched even when the model list failed; a failure here keeps
				// the previous value.
				try
				{
					// Sets oiy from the building's LevelsAllowed.
					this.Options.oiy = api.GetBuilding(selectedBuilding.BuildingID, null).LevelsAllowed;
				}
				catch
				{
				}
				List<object> list2 = new List<object>();
				object item = null;
				if (list == null)
				{
					list2.Add(new StatusEntry<string>(ResourceStrings.jrj(874439311)));
				}
				else
				{
					List<ModelItem> list3 = new List<ModelItem>();
					foreach (ViewBuildingModel buildingModel in list)
					{
						ModelItem modelItem = new ModelItem
						{
							Model = buildingModel,
							FileName = ((buildingModel.MainUpload != null) ? buildingModel.MainUpload.FileName : null),
							ModelName = buildingModel.Name,
							Surroundings = buildingModel.Surroundings
						};
						// A model without a file name gets a placeholder name, and the first such
						// model becomes the default selection.
						if ((modelItem.FileName == string.Empty) || (modelItem.FileName == null))
						{
							modelItem.FileName = ResourceStrings.jrj(874388979);
							if (item == null)
							{
								item = modelItem;
							}
						}
						ApplyModelName(modelItem, false);
						list3.Add(modelItem);
					}
					if (list3.Count > 0)
					{
						// A heading entry is added first, but only when at least one model exists.
						list2.Add(new StatusEntry<string>(ResourceStrings.jrj(874439439)));
					}
					// The extra entry with a null Model is added unless a model's file name equals
					// ProjectKey. This comparison runs after ApplyModelName has already changed
					// the names.
					if (!Enumerable.Any<ModelItem>(list3, (ModelItem a) => a.FileName == this.ProjectKey))
					{
						list2.Add(new ModelItem
						{
							FileName = ResourceStrings.jrj(874405569),
							ModelName = null,
							Surroundings = false,
							Model = null
						});
					}
					list2.AddRange(list3);
				}
				// Without a placeholder-named model, the default is list2[0]. That is usually the
				// heading entry, which is not a ModelItem, so Next stays off until the saved model
				// or a user choice selects a ModelItem.
				if (item == null)
				{
					item = list2[0];
				}
				if (this.ExportSettings != null && this.ExportSettings.SelectedModelID != 0)
				{
					foreach (object candidate in list2)
					{
						if (candidate is ModelItem)
						{
							ViewBuildingModel model = (candidate as ModelItem).Model;
							if (model != null && model.ID == this.ExportSettings.SelectedModelID)
							{
								item = candidate;
								break;
							}
						}
					}
				}
				this.SelectedModelItem = item;
				this.BuildingModels = list2;
				this.BuildingModelsEnabled = true;
				// Called directly, so the settings refresh runs on this same worker thread after
				// the models are published.
				RefreshExportSettings(null);
			}

			private void RaiseNextEnableChanged(object state)
			{
				if (this._NextEnableChanged != null)
				{
					// Handlers are called with a null sender and null arguments.
					this._NextEnableChanged(null, null);
				}
			}

			/// <summary>
			/// Get the project unique id and key from Revit
			/// </summary>
			private void ObtainProjectGuid()
			{
				// Reads the Revit document, which is why LoadSitesWorker runs this method through
				// the Dispatcher.
				this.ProjectUniqueId = this.Options.GetDocument().ProjectInformation.UniqueId.ToString();
				this.ProjectKey = RevitSettings.GetProjectPath(this.Options.GetDocument());
			}

			/// <summary>
			/// Returns true when the page should stop loading. That happens when the version is
			/// invalid, whatever the answer, or when the user chooses to download a new version.
			/// When both cases apply, the second prompt's text also contains the invalid-version
			/// text, and the new-version flag is set whatever the answer.
			/// </summary>
			private bool ShowPrompts(ResponseVersionInfo versionInfo)
			{
				bool shouldExit = false;
				string message = string.Empty;
				message += !string.IsNullOrEmpty(versionInfo.ExtraInformation) ? versionInfo.ExtraInformation + Environment.NewLine : string.Empty;
				if (!versionInfo.VersionValid)
				{
					message += ResourceStrings.jrj(874440524);
					if (MessageBox.Show(message, ResourceStrings.jrj(874385762), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						Process.Start(this.Options.oha.GetDownloadUrl());
					}
					shouldExit = true;
				}
				if (versionInfo.NewVersionAvailable && !this.newVersionNotified)
				{
					message += ResourceStrings.jrj(874389159);
					MessageBoxResult result = MessageBox.Show(message, ResourceStrings.jrj(874389050), MessageBoxButton.YesNo);
					this.newVersionNotified = true;
					if (result == MessageBoxResult.Yes)
					{
						Process.Start(this.Options.oha.GetDownloadUrl());
						shouldExit = true;
					}
				}
				return shouldExit;
			}

			/// <summary>
			/// Notifies the bindings of a changed property.
			/// </summary>
			/// <param name="propertyName"></param>
			protected void RaisePropertyChanged(string propertyName)
			{
				// Raises the event on the calling thread, which can be a worker thread.
				if (this.PropertyChanged != null)
				{
					this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}

			public List<object> Sites
			{
				get
				{
					return this._Sites;
				}
				set
				{
					if (this._Sites == value)
					{
						return;
					}
					this._Sites = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439886));
				}
			}

			public string AccountRestrictions
			{
				get
				{
					return this._AccountRestrictions;
				}
				set
				{
					if (this._AccountRestrictions == value)
					{
						return;
					}
					this._AccountRestrictions = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439930));
				}
			}

			public List<object> Buildings
			{
				get
				{
					return this._Buildings;
				}
				set
				{
					if (this._Buildings == value)
					{
						return;
					}
					this._Buildings = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439904));
				}
			}

			public List<FmBuildingInfo> FmBuildingInfos
			{
				get
				{
					return this._FmBuildingInfos;
				}
				set
				{
					if (this._FmBuildingInfos == value)
					{
						return;
					}
					this._FmBuildingInfos = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439696));
				}
			}

			public List<object> BuildingModels
			{
				get
				{
					return this._BuildingModels;
				}
				set
				{
					if (this._BuildingModels == value)
					{
						return;
					}
					this._BuildingModels = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439738));
				}
			}

			public bool SitesEnabled
			{
				get
				{
					return this._SitesEnabled;
				}
				set
				{
					if (this._SitesEnabled == value)
					{
						return;
					}
					this._SitesEnabled = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439727));
				}
			}

			public bool BuildingsEnabled
			{
				get
				{
					return this._BuildingsEnabled;
				}
				set
				{
					if (this._BuildingsEnabled == value)
					{
						return;
					}
					this._BuildingsEnabled = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439762));
				}
			}

			public bool BuildingModelsEnabled
			{
				get
				{
					return this._BuildingModelsEnabled;
				}
				set
				{
					if (this._BuildingModelsEnabled == value)
					{
						return;
					}
					this._BuildingModelsEnabled = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439749));
					// Two property names are raised, so a second binding that depends on this flag
					// is updated too.
					RaisePropertyChanged(ResourceStrings.jrj(874439777));
				}
			}

			public bool IsRevitFM
			{
				get
				{
					// There is no backing field. The value lives in Options.oih, so Options must
					// be set before this property is read or written.
					return this.Options.oih;
				}
				set
				{
					if (this.Options.oih == value)
					{
						return;
					}
					this.Options.oih = value;
					RaisePropertyChanged(ResourceStrings.jrj(874440079));
				}
			}

			public ExportSettings ExportSettings
			{
				get
				{
					return this._ExportSettings;
				}
				set
				{
					if (this._ExportSettings == value)
					{
						return;
					}
					this._ExportSettings = value;
					RaisePropertyChanged(ResourceStrings.jrj(874440127));
				}
			}

			public bool NextEnabled
			{
				get
				{
					return this._NextEnabled;
				}
				set
				{
					if (this._NextEnabled == value)
					{
						return;
					}
					this._NextEnabled = value;
					RaisePropertyChanged(ResourceStrings.jrj(874440096));
					RaisePropertyChanged(ResourceStrings.jrj(874421741));
					// Posting through _operation means the page's next-enabled listeners run on
					// the captured UI context, even when a worker thread changed the flag.
					this._operation.Post(new SendOrPostCallback(this.RaiseNextEnableChanged), null);
				}
			}

			public object SelectedSite
			{
				get
				{
					return this._SelectedSite;
				}
				set
				{
					if (this._SelectedSite == value)
					{
						return;
					}
					this._SelectedSite = value;
					RaisePropertyChanged(ResourceStrings.jrj(874440156));
				}
			}

			public object SelectedBuilding
			{
				get
				{
					return this._SelectedBuilding;
				}
				set
				{
					if (this._SelectedBuilding == value)
					{
						return;
					}
					this._SelectedBuilding = value;
					RaisePropertyChanged(ResourceStrings.jrj(874440131));
				}
			}

			public FmBuildingInfo SelectedFmBuilding
			{
				get
				{
					return this._SelectedFmBuilding;
				}
				set
				{
					if (this._SelectedFmBuilding == value)
					{
						return;
					}
					this._SelectedFmBuilding = value;
					RaisePropertyChanged(ResourceStrings.jrj(874440170));
				}
			}

			public object SelectedModelItem
			{
				get
				{
					return this._SelectedModelItem;
				}
				set
				{
					if (this._SelectedModelItem == value)
					{
						return;
					}
					this._SelectedModelItem = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439955));
					RaisePropertyChanged(ResourceStrings.jrj(874439995));
				}
			}

			public string Message
			{
				get
				{
					return this._Message;
				}
				set
				{
					if (this._Message == value)
					{
						return;
					}
					this._Message = value;
					RaisePropertyChanged(ResourceStrings.jrj(874439977));
				}
			}

			public string NewUploadVisibility
			{
				get
				{
					return this._NewUploadVisibility;
				}
				set
				{
					if (this._NewUploadVisibility == value)
					{
						return;
					}
					this._NewUploadVisibility = value;
					RaisePropertyChanged(ResourceStrings.jrj(874440027));
				}
			}

			/// <summary>
			/// A list entry for a building model. The entry that the loader creates with a null
			/// Model stands for no existing model and gives model id 0.
			/// </summary>
			public class ModelItem
			{
				public bool Surroundings;

				public ViewBuildingModel Model;

				public string FileName
				{
					get;
					set;
				}

				public string ModelName
				{
					get;
					set;
				}
			}
		}
	}
}
