/*
 * Empty class with only a parameterless constructor and no members.
 */
namespace Britetix.LorleTo
{
	using System.Windows.Forms;

	public class BuffRow
	{
		public BuffRow()
		{
		}
	}
}
