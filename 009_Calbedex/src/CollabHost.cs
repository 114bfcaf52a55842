/*
 * Answers linked-file and user-group queries for a collaboration plugin, caching ValueBinding
 * records by asset id. Only the private refresh, run inside GetLinkedFiles and
 * GetLinkedFilesFromSource, fills the cache. So TryGetLinkedFile and the GetFile methods find
 * records only after one of those calls has succeeded. Refreshes overwrite entries by id, and
 * nothing here removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

public abstract class CollabHost : CollabPluginBase
{
	protected IProjectDataService? Client;
	private readonly Dictionary<Identifier, ValueBinding> m_linked_file_from_asset_id = new();

	protected CollabHost() : base() { }

	protected override void AddOwnCommands( ref List<PluginCommands> commands )
	{
		commands.Add( new CollabSharedModelsCommands( this ) );
	}

	public Outcome TryGetLinkedFile( Identifier asset_id, out ValueBinding linked_file )
	{
		// On a miss linked_file keeps its default value, so callers read it only when the outcome
		// succeeds.
		if ( m_linked_file_from_asset_id.TryGetValue( asset_id, out linked_file! ) == false )
			return Outcome.Failure( StringTable.kjf( 1874122167 ) );

		return Outcome.Success();
	}


	/// <summary>
	/// Writes each fetched category into the cache and returns the fetched list, so callers see
	/// this refresh rather than older cached entries.
	/// </summary>
	private Result2<List<ValueBinding>> updateLinkedFromAssetIdDict()
	{
		if ( Client is null )
		{
			return Result2<List<ValueBinding>>.CreateMissing( StringTable.kjf( 1874122075 ) );
		}

		Result2<List<ValueBinding>> result = Client.GetAllCategories();
		if ( result.CheckValid() == false )
		{
			return Result2<List<ValueBinding>>.CreateMissing( StringTable.kjf( 1874122107 ) );
		}

		foreach ( var linked_file in result.RequireValue() )
		{
			m_linked_file_from_asset_id[linked_file.GetRecordInfo().GetId()] = linked_file;
		}

		return result;

	}

	public Result2<List<PluginWeb_LinkedFile>> GetLinkedFiles()
	{
		Result2<List<ValueBinding>> result = updateLinkedFromAssetIdDict();
		if ( result.CheckValid() == false )
			return Result2<List<PluginWeb_LinkedFile>>.CreateMissing( StringTable.kjf( 1874122005 ) );

		return result.RequireValue().Select( x => new PluginWeb_LinkedFile( x ) ).ToList();
	}

	public Result2<List<PluginWeb_LinkedFile>> GetLinkedFilesFromSource()
	{
		Result2<List<FileSource>>? all_linked_files = Client?.GetAllLevels();

		// When Client is null, null == false is false, so this return is skipped and null reaches
		// the final return.
		if ( all_linked_files?.CheckValid() == false )
			return Result2<List<PluginWeb_LinkedFile>>.CreateMissing( StringTable.kjf( 1874122021 ) );

		// The refresh's result is ignored; if it fails, the filter below matches against whatever
		// the cache already held.
		updateLinkedFromAssetIdDict();

		// Keeps only sources whose identifier is cached. For example, three levels with two cached
		// ids yield two entries, in source order.
		List<ValueBinding>? filtered_linked_files = all_linked_files?.RequireValue()
			.Select( LinkedFileFromSource )
			.Where( entry => entry.linked_file_option.IsSuccess == true )
			.Select( entry => entry.linked_file )
			.ToList();
		return filtered_linked_files?.Select( x => new PluginWeb_LinkedFile( x ) ).ToList();
	}

	/// <summary>
	/// The project's user groups (disciplines), asked of the session's project-query service;
	/// missing while the session has no project.
	/// </summary>
	public Result2<List<PluginWeb_UserGroupInfo>> GetUserGroups()
	{
		// Any null link in this chain falls back to a missing result carrying this message.
		Result2<UserGroupInfo> groups = GetSession()?.GetViewModel()?.GetProjectQueryService()?.GetProjects() ?? Result2<UserGroupInfo>.CreateMissing( "No project-query service: the session has no project." );
		if ( groups.CheckValid() == false )
			return Result2<List<PluginWeb_UserGroupInfo>>.CreateMissing( groups.ValueName );
		// A null UserGroups list counts as empty, giving a valid result with zero entries.
		return ( groups.RequireValue().UserGroups ?? new List<ModelRef>() ).Select( x => new PluginWeb_UserGroupInfo( x ) ).ToList();
	}

	public void RegisterLink()
	{
		FileLogger.Info( StringTable.kjf( 1874121920 ), null );

		CollabDownloadAdapter gui_event = new( this );
		RenderOptions options = gui_event.GetRenderOptions();

		// A null timestamp becomes an empty segment in the string.Join below.
		string webpageurl = string.Concat( GetSessionId(), StringTable.kjf( 1874121952 ) );
		long? timestamp = GetSession().GetState().GetSource()?.Timestamp;
		string url_combined = string.Join( StringTable.kjf( 1874119644 ), webpageurl, timestamp, StringTable.kjf( 1874121866 ) );
		// new Uri throws UriFormatException if the combined text is not a valid absolute URI,
		// before any command runs.
		options.SetDescription( new Uri( url_combined ).ToString() );

		IPluginContext revit_gui_event = GetCommandRegistry().RunCommands<RenderOptions>( options );
		GetCommandRegistry().RegisterContext( revit_gui_event );
	}

	public OperationResult2 GetFileInfo( Identifier asset_id )
	{
		// Starts as a failure built from the asset id text, so a cache miss is both returned and
		// logged as a failure.
		OperationResult2 result = new OperationResult2( asset_id.ToString(), false );
		if ( TryGetLinkedFile( asset_id, out ValueBinding linked_file ).IsSuccess )
			result = linked_file.GetOutputB();

		if ( !result.Success )
			FileLogger.Error( result.Message, null );

		return result;
	}

	public OperationResult2 GetFileContent( Identifier asset_id )
	{
		OperationResult2 result = new OperationResult2( asset_id.ToString(), false );
		if ( TryGetLinkedFile( asset_id, out ValueBinding linked_file ).IsSuccess )
			result = linked_file.GetOutputC();

		if ( !result.Success )
			FileLogger.Error( result.Message, null );

		return result;
	}

	public OperationResult2 GetFileData( Identifier asset_id )
	{
		OperationResult2 result = new OperationResult2( asset_id.ToString(), false );
		if ( TryGetLinkedFile( asset_id, out ValueBinding linked_file ).IsSuccess )
		{
			// This return skips the error log below, unlike a cache miss or a failed GetOutputD.
			if ( !linked_file.GetRecordBody().HasValidExtensions() )
				return new OperationResult2( asset_id.ToString(), false, StringTable.kjf( 1874121902 ) );

			result = linked_file.GetOutputD();
		}

		if ( !result.Success )
			FileLogger.Error( result.Message, null );

		return result;
	}

	public OperationResult2 GetFileDetails( Identifier asset_id )
	{
		OperationResult2 result = new OperationResult2( asset_id.ToString(), false );
		if ( TryGetLinkedFile( asset_id, out ValueBinding linked_file ).IsSuccess )
			result = linked_file.GetOutputA();

		if ( !result.Success )
			FileLogger.Error( result.Message, null );

		return result;
	}

	/// <summary>
	/// Pairs the lookup outcome with the possibly unset record so the query can filter on success
	/// and then project the record.
	/// </summary>
	private (Outcome linked_file_option, ValueBinding linked_file) LinkedFileFromSource( FileSource source )
	{
		Outcome linked_file_option = TryGetLinkedFile( source.GetIdentifier(), out ValueBinding linked_file );
		return ( linked_file_option, linked_file );
	}
}
