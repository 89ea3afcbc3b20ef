namespace QUALALIA.ConflictingApplicationsManagement
{
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public partial class ConflictingApplications
	{
	}

	/// <summary>
	/// Anonymous type, so the schema describes it inline under the list element.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public partial class ConflictingApplication
	{
	}
}
