namespace Autodesk.Revit.DB
{
	public static partial class Extensions
	{
		/// <summary>
		/// Returns the element of the given id as TResult, or null when there is none or it has another type.
		/// </summary>
		public static TResult GetElement<TResult>(this Document document, ElementId id) where TResult : Element
		{
			return document.GetElement(id) as TResult;
		}
	}
}
