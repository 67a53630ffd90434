using System;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Buffer pro všechny typy video objektů.
    /// </summary>
    public partial class VXOBuffers
    {
        /// <summary>
        /// buffer, types, bufferID and timeOut all share the shape [rows, size], indexed as [row,
        /// slot]. int.MinValue marks "no index" and "no ID" throughout.
        /// </summary>
        private BuffItem[,] buffer; // pro objekty
        private int[,] types;       // pro řízení typů objektu v BUFFERU
        private BuffRow[] bufferRows;
        public int[,] bufferID;

        private int size = 0;
        private int rows = 1;
        private int bufferLeft = 0;
        private bool useTypes = false;
        private ushort[,] timeOut;

        /// <summary>
        /// One-shot ID: the next AddBufferIndex that stores an object takes it and resets it to
        /// int.MinValue.
        /// </summary>
        private int myID = int.MinValue;

        public string LastError = String.Empty;

        public event EventHandler OnCreateBufferItem;
        public event EventHandler OnBufferTimeout;
        public bool UseEvents = false;          

        /// <summary>
        /// Specifikuje, zda bude příští index v bufferu viditelný i při loadu objektu. Tato flag se
        /// uvede na default 'true' po inicializaci objektu do buffer.
        /// </summary>
        public bool SetVisible = true;

        /// <summary>
        /// Specifikuje, tak jako výše, zda bude objekt nový 
        /// </summary>
        public bool SetNew = true;

        /// <summary>
        /// Specifikuje, zda objekt bude mít index. 
        /// </summary>
        public bool SetIndex = true;

        #region >>>> cache & limits <<<
        /// <summary>
        /// Specifikuje limit objektů zobrazits najednou. Tato hodnota se vypočte z průměru jednotlivých       
        /// snímků, které se do limitu uloží.
        /// </summary>
        public int LimitCompute = 0;

        /// <summary>
        /// Minimum leteckých bloků, které je možné v průměru zobrazit.
        /// </summary>
        public int LimitMinimum = 4;
        #endregion

        // sem se uloží manuální limit a při příštím FPS testu se toto zohlední jako absolutní hodnota
        private int manualLimit = 0;
        private int limit_computed = 0;
        private int limit = 0;
        public int Limit
        {
            get { return limit; }
        }


        public VXOBuffers(int size, int rows, bool useTypes)
        {
            // rows is clamped to at least 1, while size is taken as given. With size 0 every row
            // is empty and every lookup returns int.MinValue.
            if (rows <= 0) rows = 1;
            this.useTypes = useTypes;
            this.size = size;
            this.rows = rows;
            bufferLeft = size;

            myID = int.MinValue;

            buffer = new BuffItem[rows, size];
            bufferRows = new BuffRow[rows];
            timeOut = new ushort[rows, size];
            if (useTypes) types = new int[rows, size];
            bufferID = new int[rows, size];
            InitBuffer();
		}

        // inicializace buffer
        private void InitBuffer() 
        {
            for (int i = 0; i < rows; i++) 
            {
                bufferRows[i] = new BuffRow();
                for (int j = 0; j < size; j++)
                {
                    BuffItem t = new BuffItem();
                    t.MyRow = bufferRows[i];
                    buffer[i, j] = t;
                    // Because int.MinValue means "no ID", GetIndexByID(int.MinValue) finds the
                    // first slot without an ID.
                    bufferID[i, j] = int.MinValue;
                    if (useTypes) types[i, j] = 0;
                }
            }
        }

        // uvolneni na konci prace s bufferem
        public void CloseBuffer()
        {
            for (int ri = 0; ri < rows; ri++)
            {
                for (int i = 0; i < size; i++)
                {
                    CloseBuff_BaseObj(buffer[ri, i].Obj);
                    buffer[ri, i] = null;
                }
            }
            types = null;
            buffer = null;
            bufferID = null;
        }

        private void CloseBuff_BaseObj(object buffObj)
        {
            if (buffObj == null) return;
            // Exact type match only, so objects of types derived from ObjBase are not disposed
            // here.
            if (buffObj.GetType() == typeof(Objects.ObjBase))
            {
                ((Objects.ObjBase)buffObj).Dispose();
            }
        }

        /// <summary>
        /// Vrací kapacitu buffer.
        /// </summary>
        public int GetBufferSize { get { return size; } }

        /// <summary>
        /// Vrací kolik bufferů je dispozici.
        /// </summary>
        public int GetBufferRows { get { return rows; } }

        /// <summary>
        /// Specifikuje ID, který bude příští buff objekt dostane v bufferu. 
        /// </summary>
        /// <param name="id"></param>
        public void SetMyID(int id) { myID = id; }

        /// <summary>
        /// Vrací nejnižší volný index v bufferu.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public int GetTotalFreeIndex(int row)
        {
            for (int i = 0; i < size; i++) 
                if (!buffer[row, i].Inited) return i;
            // int.MinValue means the row has no uninitialised slot. AddBufferIndex then only
            // records LastError.
            return int.MinValue;
        }

        /// <summary>
        /// Vrací index buffer podle ID.
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int GetIndexByID(int ID, int row)
        {
            for (int i = 0; i < size; i++) if (bufferID[row, i] == ID) return i;
            return int.MinValue;
        }

        /// <summary>
        /// Prida prvni buffer a nastavi viditelnost buffer na false.
        /// </summary>
        /// <param name="rowIndex">Index řádku bufferu</param>
        /// <param name="typ">Typ objektu.</param>
        /// <param name="obj">objekt</param>
        public void AddFirstBuffer(int rowIndex, int typ, object obj)
        {
            // restoring defaults options
            SetVisible = false;
            // These flags return to true only when AddBufferIndex actually stores. On a full row,
            // or when the create event fires instead, they stay false for the next add.
            SetNew = false;
            SetIndex = false;
            
            int index = GetTotalFreeIndex(rowIndex);
            AddBufferIndex(index, rowIndex, typ, obj, null);
        }

        /// <summary>
        /// Prida buffer na nasledujici index.
        /// </summary>
        /// <param name="rowIndex">Index ve strance.</param>
        /// <param name="typ">Typ objektu.</param>
        /// <param name="obj">objekt</param>
        /// <param name="obj2">pomocny objekt - static jen</param>
        public void AddBuffer(int rowIndex, int typ, object obj, object obj2)
        {
            int aIndex = GetTotalFreeIndex(rowIndex);
            AddBufferIndex(aIndex, rowIndex, typ, obj, obj2);
        }

        

        /// <summary>
        /// Přiřazení bufferu podle ID.
        /// </summary>
        /// <param name="ID">nějaká hodnota</param>
        /// <param name="rowIndex">Index ve stance.</param>
        /// <param name="typ">Typ objektu.</param>
        /// <param name="obj">objekt</param>
        public void AddBufferID(int myID, int rowIndex, int typ, object obj, object obj2)
        {
            int index = GetIndexByID(myID, rowIndex);
            AddBufferIndex(index, rowIndex, typ, obj, obj2);
        }

        /// <summary>
        /// Prida buffer na urcity index.
        /// </summary>
        /// <param name="index">index v bufferu</param>
        /// <param name="rowIndex">Index ve stance.</param>
        /// <param name="typ"></param>
        /// <param name="objekt"></param>
        public void AddBufferIndex(int index, int rowIndex, int typ, object obj, object obj2)
        {
            if (index == int.MinValue) // plny radek nebo ID v radku neni
            {
                LastError = String.Format("LorleTo.VXOBuffer.AddBufferIndex(): radek je plny nebo v nem neni ID. Row={0}", rowIndex);
                return;
            }
            BuffItem buffItem = buffer[rowIndex, index];
            // fire event
            if (buffItem.Obj == null && UseEvents)
            {
                // With UseEvents on and an empty slot, only the event fires. obj is not stored and
                // myID and the flags are kept, and a handler must be attached or the call throws.
                OnCreateBufferItem(new BuffEvent(index, rowIndex, 1), null);
            }
            else
            {
                // if there is myID										
                if (myID != int.MinValue)
                {
                    buffItem.ID = myID;
                    bufferID[rowIndex, index] = myID;
                    myID = int.MinValue;
                }
                buffItem.Visible = SetVisible;
                // With SetIndex false, the slot keeps its previous Index, which __GetFreeBuffers
                // counts on.
                if (SetIndex) buffItem.Index = index;
                buffItem.New = SetNew;
                buffItem.Obj = obj;
                buffItem.Counter = 0;
                timeOut[rowIndex, index] = 0;

                // restoring defaults options
                SetVisible = true;
                SetNew = true;
                SetIndex = true;
            }
        }

        /// <summary>
        /// Získání objektu z bufferu pro vykreslování.
        /// </summary>
        /// <param name="index">Index v bufferu.</param>
        /// <param name="row">Index řádku bufferu.</param>
        /// <returns>Nejspíš null.</returns>
        public object GetBuffer(int index, int row)
        {
            if (index == int.MinValue) return null;
            // int.MinValue gives null, while any other out-of-range index throws.
            if (row < buffer.GetLowerBound(0) || row > buffer.GetUpperBound(0) ||
                index < buffer.GetLowerBound(1) || index > buffer.GetUpperBound(1))
                    throw new Exception(
                        String.Format("LorleTo.VXOBuffer.GetBuffer(): index ukazuje mimo velikost buffer. Index={0}, Row={1}", index, row)
                    );
            BuffItem buffItem = buffer[row, index];
            if (buffItem == null) return null;
            // Each read counts up, clears New and resets the timeout. Reading a slot every frame
            // therefore keeps TimeoutingRow from hiding it.
            buffItem.Counter++;
            // je vytazeny => jiz neni new :D
            buffItem.New = false;
            timeOut[row, index] = 0;
            return buffItem.Obj;
        }

        /// <summary>
        /// Vraci pocet volnych segmentu v bufferu.
        /// </summary>
        /// <param name="rowIndex">Index v bufferu.</param>
        /// <exception cref="Exception"></exception>
        public int __GetFreeBuffers(int rowIndex)
        {
            if (buffer == null) return 0;
            int i = 0, j = 0;
            for (j = 0; j < size; j++)
                if (buffer[rowIndex, j].Index == int.MinValue) i++;
            return i;
        }

        /// <summary>
        /// Vraci pocet objektu ktere se maji zobrazit.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public int __GetVisibleBuffers(int rowIndex)
        {
            if (buffer == null) return 0;
            int vis = 0;
            for (int j = 0; j < size; j++)
                if (buffer[rowIndex, j].Visible) vis++;
            return vis;
        }

        /// <summary>
        /// Vraci BuffItem.
        /// </summary>
        /// <param name="index">index v bufferu</param>
        /// <param name="rowIndex">index ve strance</param>
        /// <returns></returns>
        public BuffItem GetBufferItem(int index, int row)
        {
            return buffer[row, index];
        }

        /// <summary>
        /// Najde volny buffer v bufferu
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public int FindEmptyIndexBuffer(int rowIndex)
        {
            int index = int.MinValue;
            // search to invisible index which counter is under GetCounter
            for (int i = 0; i < size; i++)
            {
                // Preference order: hidden and already read, then any hidden slot, then the
                // longest-waiting slot.
                if (!buffer[rowIndex, i].Visible && !buffer[rowIndex, i].New)
                {
                    index = i;
                    break;
                }
            }
            // hledani nejnizsiho s volnym new flag
            if (index == int.MinValue)
            {
                for (int i = 0; i < size; i++)
                {
                    if (!buffer[rowIndex, i].Visible)
                    {
                        index = i;
                        break;
                    }
                }
            }
            // failed? take my biggest timeout bliat :-)
            if (index == int.MinValue)
            {
                // Starts at 0 with a strict comparison, so when all timeouts are 0 the result
                // stays int.MinValue. Ties go to the lowest slot: timeouts {0,5,5} pick slot 1.
                int lastBigger = 0;
                for (int i = 0; i < size; i++)
                {
                    if (timeOut[rowIndex, i] > lastBigger)
                    {
                        lastBigger = timeOut[rowIndex, i];
                        index = i;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Vrací volný objekt v bufferu.
        /// </summary>
        /// <param name="rowIndex">Index řádku</param>
        /// <param name="index">Definice indexu a zda objekt v buffer existuje je v parametru isLoaded</param>
        /// <param name="isLoaded"></param>
        /// <returns></returns>
        public object GetEmptyObject(int rowIndex, ref int index, ref bool isLoaded)
        {
            isLoaded = true;
            // An incoming int.MinValue means search for a slot, and the index found is written
            // back. Otherwise isLoaded stays true only if the given slot holds an object.
            if (index == int.MinValue) {
                index = FindEmptyIndexBuffer(rowIndex); isLoaded = false; }
            // native :D
            object obj = GetBuffer(index, rowIndex);
            if (isLoaded && obj == null) isLoaded = false;
            return obj;
        }

        /// <summary>
        /// Smazani obsahu v bufferu a vynulování indexů.
        /// </summary>
        /// <param name="row"></param>
        public void ResetBuffer(int row)
        {
            for (int i = 0; i < size; i++)
            {
                // Objects stay in their slots for reuse. Only visibility, IDs and timeouts are
                // cleared.
                buffer[row, i].Visible = false;
                buffer[row, i].ClearIDs();
                bufferID[row, i] = int.MinValue;
                timeOut[row, i] = 0;
            }
        }

        /// <summary>
        /// Smazani bufferu pro vsechny radky atd...
        /// </summary>
        public void ResetBufferTotal()
        {
            for (int i = 0; i < rows; i++) ResetBuffer(i);
        }
		
        /// <summary>
        /// Odstraní buffer z řady .
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="rowIndex">index řádku</param>
        /// <param name="hardRemove">aakkoliv nebude vazba na New flag.</param>
        /// <returns>Object v bufferu.</returns>
        public object RemoveBuffer(int index, int rowIndex, bool hardRemove)
        {
            if (index == int.MinValue) return null;
            // A soft remove leaves slots that are still New, meaning not yet read by GetBuffer.
            if (!hardRemove && buffer[rowIndex, index].New) return null;
            buffer[rowIndex, index].Index = int.MinValue;
            buffer[rowIndex, index].Counter = 0;
            buffer[rowIndex, index].Visible = false;
            buffer[rowIndex, index].New = false;
            bufferID[rowIndex, index] = int.MinValue;
            timeOut[rowIndex, index] = 0;
            // The object is returned but stays referenced by the slot and is not disposed.
            object obj = buffer[rowIndex, index].Obj;
            return obj;
        }

        public void SetManualLimit(int limit) { manualLimit = limit; }

        public void Timeouting()
        {
            for (int i = 0; i < rows; i++) TimeoutingRow(i);
        }
    }
}
