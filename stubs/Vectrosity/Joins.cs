// Stand-in for the Vectrosity plug-in: line joins.
namespace Vectrosity
{
	public enum Joins
	{
		Weld
	}
}
