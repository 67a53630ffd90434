namespace Britetix.LorleTo
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	public class BuffItem
	{
		/// <summary>
		/// Marks an unassigned Index, ID or ParentIndex. Being negative, it can never equal a valid
		/// array index.
		/// </summary>
		public const int NoIndex = int.MinValue;

		public int ID;
		public BuffRow MyRow;
		public int Spec;
		public ArrayList Universe;
		public int Counter;
		public bool Inited
		{
			// vratit true pokud je objekt inicializovan.
			get
			{
				return Obj!=null;
			}
		}

		public int ParentIndex;
		/// <summary>
		/// Vrací index objektu v poli obj.render.vykresli();
		/// </summary>
		public int Index;

		public bool Visible;
		public bool New;

		/// <summary>
		/// Objekt.
		/// </summary>
		public object Obj;

		/// <summary>
		/// ParentIndex is not reset here; only the constructor sets it to NoIndex.
		/// </summary>
		public void ClearIDs()
		{
			Index=NoIndex;
			ID = NoIndex;
		}

		public BuffItem()
		{
			ClearIDs();
			Universe = new ArrayList();
			ParentIndex = NoIndex;
			Counter = 0;
			Obj = null;
			Visible = false;
			New = false;
			Spec = 0;
		}
	}
}
