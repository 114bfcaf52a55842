/// <summary>
/// Request entity for one project ID, parameterized by LanguageTranslation.
/// </summary>
internal sealed class ProjectScopedRequest : EntityBase<LanguageTranslation> {
	public long ProjectID;
}
