// Stand-in for the Vectrosity plug-in: line types.
namespace Vectrosity
{
	public enum LineType
	{
		Continuous
	}
}
