namespace Britetix.LorleTo
{
    public partial class VXOBuffers
    {
        /// <summary>
        /// Po kolika Timeouting() bez GetBuffer() se objekt skryje.
        /// </summary>
        private const ushort TIMEOUT_LIMIT = 100;

        /// <summary>
        /// Zvysi cekani vsem objektum radku; kdo neni dlouho vytazen (GetBuffer), skryje se a vyvola OnBufferTimeout.
        /// </summary>
        public void TimeoutingRow(int row)
        {
            for (int i = 0; i < size; i++)
            {
                if (!buffer[row, i].Inited) continue;
                // Saturates at ushort.MaxValue, so the count never wraps back to 0 and passes the
                // limit again.
                if (timeOut[row, i] < ushort.MaxValue) timeOut[row, i]++;
                // Equality makes the hide and the event happen once per stale stretch. An
                // untouched visible item is hidden on the 100th call, and GetBuffer or a new store
                // restarts the count.
                if (timeOut[row, i] == TIMEOUT_LIMIT && buffer[row, i].Visible)
                {
                    buffer[row, i].Visible = false;
                    if (UseEvents && OnBufferTimeout != null)
                        OnBufferTimeout(new BuffEvent(i, row, 2), null);
                }
            }
        }
    }
}
