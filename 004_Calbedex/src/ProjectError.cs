/*
 * Entity typed by ProjectErrorValidator that holds a project's numeric id and a message through
 * plain get/set properties without serialization attributes.
 */
using System.Runtime.Serialization.Json;

internal sealed class ProjectError : EntityBase<ProjectErrorValidator>
{
	#region fields
	long m_ProjectID;
	string m_Message;
	#endregion
	public long ProjectID
	{
		get { return m_ProjectID; }
		set { m_ProjectID = value; }
	}
	public string Message
	{
		get { return m_Message; }
		set { m_Message = value; }
	}

}
