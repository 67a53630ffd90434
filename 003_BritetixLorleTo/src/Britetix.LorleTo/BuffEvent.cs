/*
 * Holds an index, row and code set by the constructor; typ and message keep their defaults.
 */
namespace Britetix.LorleTo
{
	using System.Windows.Forms;

	public class BuffEvent
	{
		public int index;
		public int row;
		// typ
		public int typ;
		public string message;
		public int CODE;

		public BuffEvent(int index, int row, int code)
		{
			this.index = index;
			this.row = row;
			CODE = code;
		}
	}
}
